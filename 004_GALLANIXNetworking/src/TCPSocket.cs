using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GALLANIX.Networking
{
    /// <summary>
    /// A TCP connection to one host, read on a background thread.
    /// </summary>
    public class TCPSocket
    {
        TcpClient Socket;
        readonly object SendLock = new object();

        /// <summary>
        /// The size of the buffer each read fills.
        /// </summary>
        public int BufferSize { get; set; } = 8192;

        /// <summary>
        /// Whether the connection is open; false once either side has closed it.
        /// </summary>
        public bool Connected => Socket?.Client != null && Socket.Client.Connected;

        /// <summary>
        /// Connects to the host, throwing when it cannot, then calls onReceive for every read.
        /// </summary>
        public void Client(IPAddress address, int port, Action<byte[], int> onReceive)
        {
            Socket = new TcpClient(address.AddressFamily);
            Socket.Connect(address, port);
            StartReceiving(Socket, BufferSize, onReceive);
        }

        public void Send(byte[] data)
        {
            lock (SendLock)
                Socket.GetStream().Write(data, 0, data.Length);
        }

        public void Disconnect() => Socket?.Close();

        /// <summary>
        /// Reads the client until the peer closes it, then closes this end too.
        /// </summary>
        internal static void StartReceiving(TcpClient client, int bufferSize, Action<byte[], int> onReceive)
        {
            new Thread(() =>
            {
                byte[] buffer = new byte[bufferSize];
                try
                {
                    var stream = client.GetStream();
                    int bytesRead;
                    while ((bytesRead = stream.Read(buffer, 0, buffer.Length)) > 0)
                        onReceive(buffer, bytesRead);
                }
                catch (IOException) { }
                catch (ObjectDisposedException) { }
                catch (InvalidOperationException) { }
                client.Close();
            }) { IsBackground = true }.Start();
        }
    }
}
