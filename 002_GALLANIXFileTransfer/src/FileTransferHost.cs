using GALLANIX.Networking;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace GALLANIX.FileTransfer
{
    /// <summary>
    /// An easy-to-use file host that can send a file to one or more clients over TCP.
    /// </summary>
    public class FileTransferHost
    {
        /* Holds the accepted IP Addresses that the host can send files to */

        List<string> ExpectedConnections;

        /// <summary>
        /// Represents how to read each file in chunks.  Higher numbers means faster transfer, smaller numbers means less errors.
        /// </summary>
        public int BufferSize { get; set; } = 50000;

        /// <summary>
        /// The IP to listen for damn clients :)
        /// </summary>
        public IPAddress ListenerAddress { get; set; } = IPAddress.Any;

        /// <summary>
        /// The Port to listen for clients :)
        /// </summary>
        public int ListenerPort { get; set; } = 9000;

        /// <summary>
        /// The current amount of connections that have been received.
        /// </summary>
        public int CurrentClientCount { get; private set; } = 0;

        /// <summary>
        /// Runs when the file transfer is fully completed and has successfully delivered the file.
        /// </summary>
        Action OnTransferFinished;

        /// <summary>
        /// Runs when a client reports the transfer progress.
        /// </summary>
        public Action<int> OnTransferUpdate { get; set; }

        /// <summary>
        /// Runs when the file could not be read or a client stopped answering, so no file was delivered.
        /// </summary>
        public Action<string> OnTransferFailed { get; set; }

        /// <summary>
        /// How long to wait for a client to confirm each piece, in milliseconds, before the transfer fails.
        /// </summary>
        public int ConfirmationTimeout { get; set; } = 10000;

        /// <summary>
        /// Set by SendToAll and read by the receive callback, so a progress report is stored under
        /// the client currently being waited on.
        /// </summary>
        int CurrentClientIndex = 0;
        MultiTCPSocket Socket = null;
        string FileName = "";
        string FilePath = "";

        /// <summary>
        /// Key is the client's 1-based join order, matching CurrentClientIndex; value is the last
        /// byte count that client reported.
        /// </summary>
        readonly Dictionary<int, int> ClientReceiveStatus = new Dictionary<int, int>();
        /// <summary>
        /// SendToAll resets this before each send, and every received packet sets it.
        /// </summary>
        ManualResetEvent WaitForConfirmation = new ManualResetEvent(false);

        /// <summary>
        /// Starts the file transfer process.
        /// </summary>
        /// <param name="filePath">Path of the file to send.</param>
        /// <param name="ExpectedConnections">IP Addresses of the expected connections.  The file transfer will not begin until all the IP Addresses have connected to the server.</param>
        /// <param name="OnTransferFinished">Target method to call when the file transfer has completed successfully.</param>
        public void Start(string filePath, List<string> ExpectedConnections, Action OnTransferFinished)
        {
            if (!FileUtils.FileExists(filePath))
                throw new ArgumentException("File not found.");

            FilePath = filePath;
            FileName = Path.GetFileName(FilePath);
            this.OnTransferFinished = OnTransferFinished;

            this.ExpectedConnections = ExpectedConnections ?? throw new ArgumentException("ExpectedConnections cannot be null!");

            if (Socket == null)
                Socket = new MultiTCPSocket() { BufferSize = BufferSize };

            if (ListenerAddress == null)
                ListenerAddress = IPAddress.Any;

            Socket.Server(ListenerAddress, ListenerPort, OnServerReceivedPacket);
        }

        void OnServerReceivedPacket(byte[] netBuffer, int bytesRead)
        {
            if (bytesRead == 0)
                return;

            byte requestCode = netBuffer[0];
            int Value = 0;

            // A value needs 1 code byte plus 4 int bytes.
            if (bytesRead > 4)
                Value = BitConverter.ToInt32(netBuffer, 1);

            switch ((FileTransferRequestCode)requestCode)
            {
                case FileTransferRequestCode.Handshake:
                    byte[] data = new byte[bytesRead];
                    Array.Copy(netBuffer, data, bytesRead);

                    string received = Encoding.ASCII.GetString(data);
                    
                    string clientEndPointAddress = received.Substring(1);

                    // Remove returns false for an unknown or already-connected identifier, so a
                    // repeated handshake is never counted twice.
                    bool isExpected = ExpectedConnections.Remove(clientEndPointAddress);

                    if (isExpected)
                    {
                        CurrentClientCount++;

                        ClientReceiveStatus.Add(CurrentClientCount, 0);

                        // The transfer starts only after every expected identifier has connected.
                        // With an empty list it never starts.
                        if (ExpectedConnections.Count == 0)
                            StartTransfer();
                    }
                    break;
                case FileTransferRequestCode.TransferUpdate:
                    ClientReceiveStatus[CurrentClientIndex] = Value;
                    break;
            }

            // Any packet releases the wait, including an unexpected handshake.
            WaitForConfirmation.Set();

        }

        void StartTransfer()
        {
            Socket.AllowConnections = false;

            // Runs off the receive callback so that waiting for confirmations doesn't block their
            // arrival.
            Task.Run(() =>
            {
                try
                {
                SendString(FileName);

                using (var fs = System.IO.File.OpenRead(FilePath))
                {
                    int readPos = 0;
                    // The length must fit in an int, because the client reads it with ToInt32.
                    int bytesToRead = (int)fs.Length;
                    
                    SendToAll(BitConverter.GetBytes(bytesToRead), false);
                    
                    while (readPos < bytesToRead)
                    {
                        // The last chunk is shorter. For example, 120000 bytes with a 50000 buffer
                        // sends 50000, 50000 and 20000.
                        int readLength = BufferSize;
                        if (readPos + readLength > bytesToRead)
                            readLength = bytesToRead - readPos;

                        byte[] data = new byte[readLength];
                        fs.Read(data, 0, readLength);

                        readPos += readLength;

                        SendToAll(data);

                        OnTransferUpdate?.Invoke((int)((float)readPos / (float)bytesToRead * 100));

                    }
                }
                }
                catch (Exception e)
                {
                    // A client that has gone can't be told.
                    try { SendToAll(new byte[] { 100 }, false, false); } catch (Exception) { }

                    Thread.Sleep(200);
                    Socket.DisconnectAll();
                    OnTransferFailed?.Invoke(e.Message);
                    return;
                }
                // A single zero byte is the end marker. No confirmation is awaited, because the
                // client disconnects when it arrives.
                SendToAll(new byte[1], false, false);

                // A short pause before disconnecting, so the marker can go out first.
                Thread.Sleep(200);

                Socket.DisconnectAll();

                OnTransferFinished.Invoke();
            });
        }

        void SendString(string value) => SendToAll(Encoding.ASCII.GetBytes(value), false);

        void SendToAll(byte[] binaryData, bool TrackBytes = true, bool ConfirmationRequired = true)
        {
            CurrentClientIndex = 1;

            // Iterates over a copy of the client list, one client at a time.
            foreach (var client in Socket.GetClients().ToArray())
            {
                // Resetting before the send stops an earlier packet from counting as this client's
                // reply.
                if (ConfirmationRequired)
                    WaitForConfirmation.Reset();

                Socket.Send(client, binaryData);

                // The timeout throws into StartTransfer, which aborts the transfer for every
                // client.
                if (ConfirmationRequired && !WaitForConfirmation.WaitOne(ConfirmationTimeout))
                    throw new TimeoutException("A computer stopped answering during the file transfer.");

                CurrentClientIndex++;
            }
        }
    }
}
