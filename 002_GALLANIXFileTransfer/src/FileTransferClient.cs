using GALLANIX.Networking;
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.IO;

namespace GALLANIX.FileTransfer
{
    /// <summary>
    /// An easy-to-use file receiver that communicates with a FileTransferHost to receive files through TCP.
    /// </summary>
    public class FileTransferClient
    {
        TCPSocket Socket;
        FileStream Stream;
        string FileName = "";
        int BytesWritten = 0;
        List<byte> byteSender = new List<byte>();

        /// <summary>
        /// Whether the file transfer is completed.
        /// </summary>
        public bool TransferFinished { get; set; } = false;

        /// <summary>
        /// The path to store the file when it is fully downloaded.
        /// </summary>
        public string SavePath { get; set; }

        /// <summary>
        /// The IP Address:Port identifier to send to the FileTransferHost.
        /// </summary>
        public string ClientEndPointAddress { get; set; }

        /// <summary>
        /// Runs when the file has been fully transferred.
        /// </summary>
        public Action OnTransferFinished { get; set; }

        /// <summary>
        /// Runs when the file transfer fails in the middle of updating.
        /// </summary>
        public Action<string> OnTransferFailed { get; set; }

        /// <summary>
        /// Runs when the transfer progress has changed.
        /// </summary>
        public Action<int> OnTransferUpdate { get; set; }

        /// <summary>
        /// File length of the file being downloaded.
        /// </summary>
        public int FileLength { get; private set; } = 0;

        /// <summary>
        /// Connects to the FileTransferHost, and sends information about this client.
        /// </summary>
        /// <param name="Address">Host IP to connect to.</param>
        /// <param name="Port">Host port to connect to.</param>
        public void ConnectToHost(IPAddress Address, int Port = 9000)
        {

            Socket = new TCPSocket()
            {
                BufferSize = 50000
            };

            Socket.Client(Address, Port, OnClientDataReceived);

            // The leading byte is the request code the host switches on; the host drops it with
            // Substring(1) and reads the rest as this client's identifier.
            byteSender.Add(0);
            byteSender.AddRange(Encoding.ASCII.GetBytes(ClientEndPointAddress));

            Socket.Send(byteSender.ToArray());

            // byteSender is reused for progress reports, so it must be empty before the next
            // message is built.
            byteSender.Clear();

            TransferFinished = false;
        }

        void OnClientDataReceived(byte[] netBuffer, int bytesRead)
        {

            // netBuffer can hold more than this packet, so only the first bytesRead bytes are
            // decoded or written.
            byte[] data = new byte[bytesRead];
            Array.Copy(netBuffer, data, bytesRead);

            // A one-byte packet is either an error code or the end-of-file marker, so error codes
            // are checked first.
            if (bytesRead == 1)
                if (IsErrorResponse(data[0]))
                    return;

            if (FileName == "")
            {
                // Only the last path component is kept, so the file always lands directly in
                // SavePath.
                string receivedName = Path.GetFileName(Encoding.ASCII.GetString(data));

                if (receivedName == "" || receivedName == "." || receivedName == "..")
                {
                    FinishTransfer();

                    OnTransferFailed?.Invoke("The host sent an invalid file name.");

                    return;
                }

                FileName = receivedName;
                Stream = new FileStream(Path.Combine(SavePath, FileName), FileMode.Create, FileAccess.Write);

                // The acknowledgement releases the host, which waits for a reply from each client
                // before sending anything more.
                SendData(new byte[] { 1 });

            }
            else if (FileLength == 0 && bytesRead > 1)
            {
                // The host sends the length as a 4-byte int. A zero length leaves this branch
                // open, but an empty file sends no chunks, only the end marker.
                FileLength = BitConverter.ToInt32(data, 0);

                SendData(new byte[] { 1 });
            }
            else
            {
                if (bytesRead > 1)
                {

                    Stream.Write(data, 0, data.Length);

                    BytesWritten += bytesRead;

                    // Progress is a whole percentage, e.g. 25000 of 100000 bytes gives 25.
                    OnTransferUpdate?.Invoke((int)((float)BytesWritten / (float)FileLength * 100f));
                }
                else
                {
                    // A repeated end marker is ignored so OnTransferFinished runs only once.
                    if (TransferFinished)
                        return;

                    TransferFinished = true;

                    FinishTransfer();

                    OnTransferFinished?.Invoke();

                    return;
                }

                // Code byte plus a 4-byte count; the host reads the count only when more than 4
                // bytes arrive.
                byteSender.Add(2);
                byteSender.AddRange(BitConverter.GetBytes(BytesWritten));
                SendData(byteSender.ToArray());
                byteSender.Clear();
            }
        }

        /// <summary>
        /// Only FileInUse counts as an error; any other single byte falls through and ends the
        /// transfer.
        /// </summary>
        bool IsErrorResponse(byte code)
        {
            switch ((FileTransferResponseCode)code)
            {
                case FileTransferResponseCode.FileInUse:
                    FinishTransfer();

                    OnTransferFailed?.Invoke("The file is currently being used by another process.");

                    return true;
            }

            return false;
        }

        /// <summary>
        /// Resets the per-transfer fields so the next transfer starts again by waiting for a file
        /// name. TransferFinished is left as it is.
        /// </summary>
        void FinishTransfer()
        {
            if (Stream != null)
            {
                Stream.Flush();
                Stream.Close();
                Stream.Dispose();
            }

            Socket?.Disconnect();

            BytesWritten = 0;

            byteSender.Clear();

            FileName = "";
            FileLength = 0;
        }

        void SendData(byte[] data) => Socket.Send(data);
    }
}
