using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GALLANIX.Networking
{
    /// <summary>
    /// A TCP listener that keeps every accepted client and reads each on its own thread.
    /// </summary>
    public class MultiTCPSocket
    {
        TcpListener Listener;
        readonly List<TcpClient> Clients = new List<TcpClient>();

        /// <summary>
        /// The size of the buffer each read fills.
        /// </summary>
        public int BufferSize { get; set; } = 8192;

        /// <summary>
        /// Whether new clients are accepted; set false to stop accepting.
        /// </summary>
        public bool AllowConnections { get; set; } = true;

        /// <summary>
        /// Listens on the address and port and calls onReceive for every read of every client.
        /// </summary>
        public void Server(IPAddress address, int port, Action<byte[], int> onReceive)
        {
            AllowConnections = true;
            Listener = new TcpListener(address, port);
            Listener.Start();
            var listener = Listener;
            new Thread(() =>
            {
                try
                {
                    while (AllowConnections)
                    {
                        var client = listener.AcceptTcpClient();
                        if (!AllowConnections)
                        {
                            client.Close();
                            break;
                        }
                        lock (Clients)
                            Clients.Add(client);
                        TCPSocket.StartReceiving(client, BufferSize, onReceive);
                    }
                }
                catch (SocketException) { }
                catch (ObjectDisposedException) { }
            }) { IsBackground = true }.Start();
        }

        public List<TcpClient> GetClients()
        {
            lock (Clients)
                return new List<TcpClient>(Clients);
        }

        public void Send(TcpClient client, byte[] data) => client.GetStream().Write(data, 0, data.Length);

        /// <summary>
        /// Closes every client and the listener, freeing the port.
        /// </summary>
        public void DisconnectAll()
        {
            lock (Clients)
            {
                foreach (var client in Clients)
                    client.Close();
                Clients.Clear();
            }
            Listener?.Stop();
        }
    }
}
