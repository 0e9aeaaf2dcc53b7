using GALLANIX.Teacher.Networking;
using GALLANIX.Teacher.UI;
using System.Collections.Generic;
using System.Linq;

namespace GALLANIX.Networking.Server
{
	/// <summary>
	/// Every open student connection and the client that serves them; safe from any thread.
	/// </summary>
	public static class ConnectionManager
	{
		static readonly List<Connection> Connections = new List<Connection>();

		public static Client Socket { get; private set; }

		public static void SetSocket(Client client) => Socket = client;

		public static int UserCount
		{
			get { lock (Connections) return Connections.Count; }
		}

		public static Connection[] GetEveryone()
		{
			lock (Connections) return Connections.ToArray();
		}

		public static Connection Find(string address)
		{
			lock (Connections) return Connections.FirstOrDefault(conn => conn.Address == address);
		}

		public static void Add(Connection connection)
		{
			lock (Connections) Connections.Add(connection);
		}

		public static void Remove(Connection connection)
		{
			lock (Connections) Connections.Remove(connection);
		}
	}
}
