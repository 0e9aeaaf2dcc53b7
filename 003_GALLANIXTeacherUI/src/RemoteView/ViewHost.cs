using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows;

namespace GALLANIX.RemoteView
{
	/// <summary>
	/// Serves this computer's primary screen: each byte a viewer sends is answered by a 4-byte
	/// length and a JPEG of the screen.
	/// </summary>
	public class ViewHost
	{
		TcpListener Listener;
		readonly List<TcpClient> Viewers = new List<TcpClient>();

		public Action OnStopped { get; set; }

		/// <summary>
		/// Listens on the address (null: any address) and port.
		/// </summary>
		public void Start(IPAddress address, int port)
		{
			Listener = new TcpListener(address ?? IPAddress.Any, port);
			Listener.Start();
			var listener = Listener;
			new Thread(() =>
			{
				try
				{
					while (true)
					{
						var viewer = listener.AcceptTcpClient();
						lock (Viewers)
							Viewers.Add(viewer);
						new Thread(() => Serve(viewer)) { IsBackground = true }.Start();
					}
				}
				catch (SocketException) { }
				catch (ObjectDisposedException) { }
			}) { IsBackground = true }.Start();
		}

		void Serve(TcpClient viewer)
		{
			try
			{
				var stream = viewer.GetStream();
				while (stream.ReadByte() >= 0)
				{
					byte[] frame = CaptureScreen();
					stream.Write(BitConverter.GetBytes(frame.Length), 0, 4);
					stream.Write(frame, 0, frame.Length);
				}
			}
			catch (IOException) { }
			catch (ObjectDisposedException) { }
			viewer.Close();
		}

		static byte[] CaptureScreen()
		{
			using (var bitmap = new Bitmap((int)SystemParameters.PrimaryScreenWidth, (int)SystemParameters.PrimaryScreenHeight))
			using (var stream = new MemoryStream())
			{
				using (var graphics = Graphics.FromImage(bitmap))
					graphics.CopyFromScreen(0, 0, 0, 0, bitmap.Size);
				bitmap.Save(stream, ImageFormat.Jpeg);
				return stream.ToArray();
			}
		}

		/// <summary>
		/// Stops listening, closes every viewer and runs OnStopped.
		/// </summary>
		public void Stop()
		{
			Listener?.Stop();
			lock (Viewers)
			{
				foreach (var viewer in Viewers)
					viewer.Close();
				Viewers.Clear();
			}
			OnStopped?.Invoke();
		}
	}
}
