using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GALLANIX.Core;
using GALLANIX.Networking;
using GALLANIX.Networking.Packets;
using GALLANIX.Networking.Packets.Management;
using GALLANIX.Networking.Server;
using GALLANIX.Teacher.Networking;
using GALLANIX.Teacher.UI;
using Xunit;

namespace GALLANIX.Tests
{
    /// <summary>
    /// The test plays the student app on 127.0.0.1, port 3001; one class, since the port and
    /// ConnectionManager are shared.
    /// </summary>
    public class TeacherClientTests : IDisposable
    {
        class Recorder : IPacketHandler
        {
            public readonly BlockingCollection<(Packet packet, string address)> Received = new BlockingCollection<(Packet, string)>();
            public void HandlePacket(Packet packet, string address) => Received.Add((packet, address));
        }

        /// <summary>
        /// The test binds the real student port, so it fails if anything else already listens
        /// there.
        /// </summary>
        readonly TcpListener student = new TcpListener(IPAddress.Loopback, BuildCore.USER_LISTENING_PORT);
        readonly Client client = new Client();
        readonly Recorder recorder = new Recorder();

        public TeacherClientTests()
        {
            student.Start();
            // PacketManager holds a single handler, so each test's recorder takes over from the
            // last one.
            PacketManager.Load(recorder);
        }

        public void Dispose()
        {
            client.Stop();
            student.Stop();
        }

        TcpClient Connect()
        {
            Assert.True(client.StartReceiving(IPAddress.Loopback));
            var studentEnd = student.AcceptTcpClient();
            // A packet that never comes fails the read after 5 seconds instead of hanging the
            // test.
            studentEnd.ReceiveTimeout = 5000;
            return studentEnd;
        }

        static Packet ReadPacket(TcpClient studentEnd)
        {
            var bytes = new List<byte>();
            // Reading one byte at a time stops right at the end marker, so none of a following
            // packet's bytes are consumed.
            while (bytes.Count < 3 || !bytes.Skip(bytes.Count - 3).SequenceEqual(BuildCore.EOP_MARKER))
                bytes.Add((byte)studentEnd.GetStream().ReadByte());
            return Packet.FromBytes(bytes.Take(bytes.Count - 3).ToArray());
        }

        [Fact]
        public void StartReceivingConnectsOnceAndTheStudentsPacketsReachTheHandler()
        {
            var studentEnd = Connect();
            // A second StartReceiving to the same address still returns true but opens no second
            // connection; Pending proves that none is waiting.
            Assert.True(client.StartReceiving(IPAddress.Loopback));
            Assert.Equal(1, ConnectionManager.UserCount);
            Assert.False(student.Pending());

            var details = new ComputerDetails { UserName = "ana", MachineName = "PC-04" };
            studentEnd.GetStream().Write(new ComputerDetailsPacket("127.0.0.1", details).ToBytes());

            Assert.True(recorder.Received.TryTake(out var received, 5000));
            // The handler receives the student's address, not the address written inside the
            // packet.
            Assert.Equal("127.0.0.1", received.address);
            Assert.Equal("PC-04", ((ComputerDetailsPacket)received.packet).Details.MachineName);
        }

        [Fact]
        public void StartReceivingWithoutAStudentRegistersNothing()
        {
            student.Stop();
            Assert.False(client.StartReceiving(IPAddress.Loopback));
            Assert.Equal(0, ConnectionManager.UserCount);
        }

        [Fact]
        public void SendToAllReachesTheStudentAsTheSameCommand()
        {
            var studentEnd = Connect();
            client.SendToAll(new CommandPacket("127.0.0.1", CommandType.Notify, "Quiz at ten"));

            var command = Assert.IsType<CommandPacket>(ReadPacket(studentEnd));
            Assert.Equal(CommandType.Notify, command.Command);
            Assert.Equal("Quiz at ten", command.Argument);
        }

        [Fact]
        public void ReceiveCutsEveryPacketOnceWhateverTheReads()
        {
            // The image ends with the end marker bytes and the text holds control characters; both
            // must still arrive whole.
            var image = Enumerable.Range(0, 256).Select(i => (byte)i).Concat(BuildCore.EOP_MARKER).ToArray();
            var first = new MessagePacket("127.0.0.1", "tab\t vtab\v dc2\u0012").ToBytes();
            var both = first.Concat(new ScreenshotPacket("127.0.0.1", image).ToBytes()).ToArray();
            var pending = new List<byte>();

            PacketManager.Receive(pending, both, both.Length, "student");
            Assert.Equal("tab\t vtab\v dc2\u0012", ((MessagePacket)recorder.Received.Take().packet).Text);
            Assert.Equal(image, ((ScreenshotPacket)recorder.Received.Take().packet).Image);

            // Every byte but the last stays in pending and nothing is handled. The last byte
            // completes exactly one packet and leaves pending empty.
            PacketManager.Receive(pending, first, first.Length - 1, "student");
            Assert.Empty(recorder.Received);
            PacketManager.Receive(pending, first.Skip(first.Length - 1).ToArray(), 1, "student");
            Assert.IsType<MessagePacket>(recorder.Received.Take().packet);
            Assert.Empty(recorder.Received);
            Assert.Empty(pending);
        }

        [Fact]
        public void PingSkipsConnectionsWhosePingingIsBlocked()
        {
            var pinged = Connect();
            // Added straight to ConnectionManager, this connection skips StartReceiving, which
            // would have opened a second socket.
            var blocked = new Connection { Address = "blocked", Socket = new TCPSocket(), IsPingingBlocked = true };
            blocked.Socket.Client(IPAddress.Loopback, BuildCore.USER_LISTENING_PORT, (buffer, bytesRead) => { });
            ConnectionManager.Add(blocked);
            var blockedEnd = student.AcceptTcpClient();

            Assert.Equal(CommandType.Ping, ((CommandPacket)ReadPacket(pinged)).Command);
            // This gives a ping time to reach the blocked end; Available staying 0 shows that none
            // was sent there.
            Thread.Sleep(500);
            Assert.Equal(0, blockedEnd.Available);
        }

        [Fact]
        public void ASendToAClosedStudentDropsItsConnection()
        {
            // The test waits until the teacher's side has seen the close, so the send below meets
            // a dead connection.
            Connect().Close();
            var connection = ConnectionManager.Find("127.0.0.1");
            SpinWait.SpinUntil(() => !connection.Socket.Connected, 5000);

            // Sending to the closed connection must remove it, leaving no users.
            client.SendToAll(new CommandPacket("127.0.0.1", CommandType.StartBlackScreen));
            Assert.Equal(0, ConnectionManager.UserCount);
        }
    }
}
