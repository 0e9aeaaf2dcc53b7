using GALLANIX.Core;
using GALLANIX.Networking;
using GALLANIX.Networking.Packets;
using GALLANIX.Networking.Packets.Management;
using GALLANIX.Networking.Server;
using GALLANIX.Teacher.UI;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GALLANIX.Teacher.Networking
{
	/// <summary>
	/// Opens the connections to the students, sends them packets and pings them.
	/// </summary>
	public class Client
	{
		/// <summary>
		/// This machine's IPv4 address, or loopback when it has none.
		/// </summary>
		public static IPAddress ClientIP { get; } = Dns.GetHostAddresses(Dns.GetHostName())
			.FirstOrDefault(ip => ip.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(ip)) ?? IPAddress.Loopback;

		const int PingIntervalMS = 3000;
		readonly Timer PingTimer;

		public Client()
		{
			PingTimer = new Timer(_ => Ping(), null, PingIntervalMS, PingIntervalMS);
		}

		/// <summary>
		/// Connects to the student app unless a live connection exists; false when it cannot.
		/// </summary>
		public bool StartReceiving(IPAddress address)
		{
			var existing = ConnectionManager.Find(address.ToString());
			if (existing != null && existing.Socket.Connected)
				return true;
			if (existing != null)
				ConnectionManager.Remove(existing);

			// Registered before connecting, so the student's first packet finds its connection.
			var connection = new Connection { Address = address.ToString(), Socket = new TCPSocket() };
			ConnectionManager.Add(connection);
			try
			{
				connection.Socket.Client(address, BuildCore.USER_LISTENING_PORT,
					(buffer, bytesRead) => PacketManager.Receive(connection.PendingBytes, buffer, bytesRead, connection.Address));
				return true;
			}
			catch (SocketException)
			{
				ConnectionManager.Remove(connection);
				return false;
			}
		}

		/// <summary>
		/// Sends the packet; a connection that cannot be written to is dropped.
		/// </summary>
		public void Send(TCPSocket socket, Packet packet, Action onSent)
		{
			try
			{
				socket.Send(packet.ToBytes());
				onSent?.Invoke();
			}
			catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException)
			{
				var dead = ConnectionManager.GetEveryone().FirstOrDefault(conn => conn.Socket == socket);
				if (dead != null)
					ConnectionManager.Remove(dead);
			}
		}

		public void Send(IPAddress address, Packet packet)
		{
			var connection = ConnectionManager.Find(address.ToString());
			if (connection != null)
				Send(connection.Socket, packet, null);
		}

		public void SendToAll(Packet packet)
		{
			foreach (var connection in ConnectionManager.GetEveryone())
				Send(connection.Socket, packet, null);
		}

		void Ping()
		{
			foreach (var connection in ConnectionManager.GetEveryone().Where(conn => !conn.IsPingingBlocked))
				Send(connection.Socket, new CommandPacket(ClientIP.ToString(), CommandType.Ping), null);
		}

		/// <summary>
		/// Stops pinging and closes every connection.
		/// </summary>
		public void Stop()
		{
			PingTimer.Dispose();
			foreach (var connection in ConnectionManager.GetEveryone())
			{
				connection.Socket.Disconnect();
				ConnectionManager.Remove(connection);
			}
		}
	}
}
