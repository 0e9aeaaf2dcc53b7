// A stand-in for the student app: the separate program that runs on each student computer and that
// this repository does not hold. It plays the student side of every teacher job with the project's
// own classes, so that the teacher app can be tried end to end. It shuts nothing down, blocks no app
// and blacks out no screen (it prints what the student computer would do), and its screen is the
// blank placeholder image blank.png.
using GALLANIX.Core;
using GALLANIX.FileTransfer;
using GALLANIX.Networking;
using GALLANIX.Networking.Packets;
using GALLANIX.Networking.Packets.Management;
using GALLANIX.RemoteView;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GALLANIX.StudentApp
{
	/// <summary>
	/// One teacher connected to this student.
	/// </summary>
	class Teacher
	{
		readonly TcpClient Socket;

		public IPAddress Address { get; }

		/// <summary>
		/// This computer's address as the teacher reached it.
		/// </summary>
		public string LocalAddress { get; }

		/// <summary>
		/// Received bytes that do not yet make a whole packet.
		/// </summary>
		public List<byte> PendingBytes { get; } = new List<byte>();

		public Teacher(TcpClient socket)
		{
			Socket = socket;
			Address = ((IPEndPoint)socket.Client.RemoteEndPoint).Address;
			LocalAddress = ((IPEndPoint)socket.Client.LocalEndPoint).Address.ToString();
		}

		/// <summary>
		/// Sends the packet; a teacher that has gone is left to its receive loop to drop.
		/// </summary>
		public void Send(Packet packet)
		{
			try
			{
				byte[] data = packet.ToBytes();
				lock (Socket)
					Socket.GetStream().Write(data, 0, data.Length);
			}
			catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException) { }
		}
	}

	class Program : IPacketHandler
	{
		const int RemoteViewPort = 1904;
		const int PresentationPort = 1914;

		static readonly ConcurrentDictionary<string, Teacher> Teachers = new ConcurrentDictionary<string, Teacher>();
		static readonly byte[] Screen = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "blank.png"));

		static void Main()
		{
			PacketManager.Load(new Program());
			Listen(BuildCore.USER_LISTENING_PORT, Serve);
			Listen(RemoteViewPort, ServeScreen);
			Console.WriteLine($"Student app stand-in: waiting for teachers on port {BuildCore.USER_LISTENING_PORT}. Type a line to send it to them.");

			string line;
			while ((line = Console.ReadLine()) != null)
				foreach (var teacher in Teachers.Values)
					teacher.Send(new MessagePacket(teacher.LocalAddress, line));
			// Without a console to read, it goes on serving.
			Thread.Sleep(Timeout.Infinite);
		}

		/// <summary>
		/// Accepts connections on the port from any address and serves each on its own thread.
		/// </summary>
		static void Listen(int port, Action<TcpClient> serve)
		{
			var listener = new TcpListener(IPAddress.Any, port);
			listener.Start();
			new Thread(() =>
			{
				while (true)
				{
					var client = listener.AcceptTcpClient();
					new Thread(() => serve(client)) { IsBackground = true }.Start();
				}
			}) { IsBackground = true }.Start();
		}

		/// <summary>
		/// Introduces this computer to the teacher, then hands the teacher's packets to HandlePacket
		/// until the teacher closes the connection.
		/// </summary>
		static void Serve(TcpClient socket)
		{
			var teacher = new Teacher(socket);
			string key = socket.Client.RemoteEndPoint.ToString();
			Teachers[key] = teacher;
			try
			{
				teacher.Send(new ComputerDetailsPacket(teacher.LocalAddress, new ComputerDetails { UserName = Environment.UserName, MachineName = Environment.MachineName }));
				var stream = socket.GetStream();
				byte[] buffer = new byte[8192];
				int bytesRead;
				while ((bytesRead = stream.Read(buffer, 0, buffer.Length)) > 0)
					PacketManager.Receive(teacher.PendingBytes, buffer, bytesRead, key);
			}
			catch (IOException) { }
			Teachers.TryRemove(key, out _);
			socket.Close();
		}

		/// <summary>
		/// Serves this computer's screen as ViewHost does: each request byte is answered by a 4-byte
		/// length and the image.
		/// </summary>
		static void ServeScreen(TcpClient viewer)
		{
			try
			{
				var stream = viewer.GetStream();
				while (stream.ReadByte() >= 0)
				{
					stream.Write(BitConverter.GetBytes(Screen.Length), 0, 4);
					stream.Write(Screen, 0, Screen.Length);
				}
			}
			catch (IOException) { }
			viewer.Close();
		}

		public void HandlePacket(Packet packet, string address)
		{
			if (!Teachers.TryGetValue(address, out var teacher))
				return;
			if (packet is MessagePacket message)
				Console.WriteLine("Teacher: " + message.Text);
			if (!(packet is CommandPacket command))
				return;

			switch (command.Command)
			{
				case CommandType.Ping:
					teacher.Send(new ScreenshotPacket(teacher.LocalAddress, Screen));
					break;
				case CommandType.ListApps:
					teacher.Send(new AppListPacket(teacher.LocalAddress, Process.GetProcesses().Select(process => new AppEntry
					{
						AppName = process.MainWindowTitle == "" ? process.ProcessName : process.MainWindowTitle,
						ProcessName = process.ProcessName,
						Usage = process.WorkingSet64 / (1024 * 1024) + " MB"
					}).ToList()));
					break;
				case CommandType.ReceiveFile:
					ReceiveFile(teacher.Address, teacher.LocalAddress);
					break;
				case CommandType.EnterPresentationMode:
					ViewPresentation(teacher.Address);
					break;
				case CommandType.StartRemoteView:
					Console.WriteLine($"The teacher views this screen on port {RemoteViewPort}.");
					break;
				case CommandType.StartBlackScreen:
					Console.WriteLine("The screen would be blacked out.");
					break;
				case CommandType.StopBlackScreen:
					Console.WriteLine("The screen would be shown again.");
					break;
				case CommandType.Notify:
					Console.WriteLine("Notification: " + command.Argument);
					break;
				case CommandType.Shutdown:
					Console.WriteLine("This computer would shut down.");
					break;
				case CommandType.Restart:
					Console.WriteLine("This computer would restart.");
					break;
				case CommandType.LogOut:
					Console.WriteLine("The student would be logged out.");
					break;
				case CommandType.BlockApp:
					Console.WriteLine($"The app {command.Argument} would be blocked.");
					break;
				case CommandType.UnblockApp:
					Console.WriteLine($"The app {command.Argument} would be unblocked.");
					break;
			}
		}

		/// <summary>
		/// Fetches the file that the teacher hosts on port 9000 into the received folder.
		/// </summary>
		static void ReceiveFile(IPAddress teacher, string localAddress)
		{
			string savePath = Directory.CreateDirectory("received").FullName;
			var client = new FileTransferClient
			{
				ClientEndPointAddress = localAddress,
				SavePath = savePath,
				OnTransferFinished = () => Console.WriteLine("Received " + new DirectoryInfo(savePath).GetFiles().OrderBy(file => file.LastWriteTimeUtc).Last().FullName),
				OnTransferFailed = reason => Console.WriteLine("The file transfer failed: " + reason)
			};
			try
			{
				client.ConnectToHost(teacher);
			}
			catch (SocketException e)
			{
				Console.WriteLine("The file transfer failed: " + e.Message);
			}
		}

		/// <summary>
		/// Views the teacher's presented screen.
		/// </summary>
		static void ViewPresentation(IPAddress teacher)
		{
			var viewer = new ViewClient();
			bool first = true;
			viewer.FrameReceived += frame =>
			{
				if (first)
					Console.WriteLine($"Viewing the teacher's screen: first frame of {frame.Length} bytes.");
				first = false;
			};
			try
			{
				viewer.Start(teacher, PresentationPort);
			}
			catch (SocketException e)
			{
				Console.WriteLine("The teacher's screen cannot be viewed: " + e.Message);
			}
		}
	}
}
