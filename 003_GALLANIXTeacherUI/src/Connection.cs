using GALLANIX.Networking;
using System.Collections.Generic;

namespace GALLANIX.Teacher.UI
{
	/// <summary>
	/// The teacher's link to one student computer.
	/// </summary>
	public class Connection
	{
		/// <summary>
		/// The student's IP address as text.
		/// </summary>
		public string Address { get; set; }
		public TCPSocket Socket { get; set; }
		public ComputerDetails ComputerDetails { get; set; }
		public List<Message> Messages { get; } = new List<Message>();
		public bool IsPingingBlocked { get; set; }

		/// <summary>
		/// Received bytes that do not yet make a whole packet.
		/// </summary>
		public List<byte> PendingBytes { get; } = new List<byte>();
	}
}
