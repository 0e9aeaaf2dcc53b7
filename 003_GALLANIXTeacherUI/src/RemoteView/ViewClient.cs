using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GALLANIX.RemoteView
{
	/// <summary>
	/// Asks a ViewHost for one frame after another and raises each.
	/// </summary>
	public class ViewClient
	{
		TcpClient Socket;

		/// <summary>
		/// Milliseconds between a frame and the next request.
		/// </summary>
		public int Latency { get; set; } = 100;

		/// <summary>
		/// Raised on a background thread with each JPEG frame.
		/// </summary>
		public event Action<byte[]> FrameReceived;

		public void Start(IPAddress address, int port)
		{
			Socket = new TcpClient(address.AddressFamily);
			Socket.Connect(address, port);
			var stream = Socket.GetStream();
			new Thread(() =>
			{
				try
				{
					while (true)
					{
						stream.WriteByte(1);
						int length = BitConverter.ToInt32(ReadExactly(stream, 4), 0);
						FrameReceived?.Invoke(ReadExactly(stream, length));
						Thread.Sleep(Latency);
					}
				}
				catch (IOException) { }
				catch (ObjectDisposedException) { }
			}) { IsBackground = true }.Start();
		}

		static byte[] ReadExactly(Stream stream, int count)
		{
			byte[] data = new byte[count];
			for (int read = 0, bytesRead; read < count; read += bytesRead)
				if ((bytesRead = stream.Read(data, read, count - read)) == 0)
					throw new IOException("The host closed the connection.");
			return data;
		}

		public void Stop() => Socket?.Close();
	}
}
