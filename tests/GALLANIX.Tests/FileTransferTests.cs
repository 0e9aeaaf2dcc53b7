using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using GALLANIX.FileTransfer;
using Xunit;

namespace GALLANIX.Tests
{
    public class FileTransferTests
    {
        /// <summary>
        /// Port 0 lets the system pick a free port; it is released before returning, so something
        /// else could take it before the host binds.
        /// </summary>
        static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        static string TempDir() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        /// <summary>
        /// Connects one client per name; each task ends with null when its file arrived, else with the failure.
        /// </summary>
        static List<(FileTransferClient client, Task<string> done)> ConnectClients(int port, params string[] names)
        {
            return names.Select(name =>
            {
                // TrySetResult ignores a second callback. The task holds null on success and the
                // reason on failure.
                var result = new TaskCompletionSource<string>();
                var client = new FileTransferClient
                {
                    SavePath = TempDir(),
                    ClientEndPointAddress = name,
                    OnTransferFinished = () => result.TrySetResult(null),
                    OnTransferFailed = reason => result.TrySetResult(reason)
                };
                client.ConnectToHost(IPAddress.Loopback, port);
                return (client, result.Task);
            }).ToList();
        }

        [Fact]
        public async Task HostSendsTheFileByteForByteToEveryExpectedClient()
        {
            string source = Path.Combine(TempDir(), "lesson.bin");
            var content = new byte[120000];
            new Random(7).NextBytes(content);
            File.WriteAllBytes(source, content);

            int port = FreePort();
            int lastProgress = 0;
            var hostDone = new TaskCompletionSource<bool>();
            var host = new FileTransferHost { ListenerAddress = IPAddress.Loopback, ListenerPort = port, OnTransferUpdate = p => lastProgress = p };
            // The host must be listening before ConnectClients runs, since ConnectToHost connects
            // at once.
            host.Start(source, new List<string> { "pc-1", "pc-2" }, () => hostDone.TrySetResult(true));

            var clients = ConnectClients(port, "pc-1", "pc-2");

            foreach (var (client, done) in clients)
            {
                Assert.Null(await done.WaitAsync(TimeSpan.FromSeconds(20)));
                Assert.Equal(content, File.ReadAllBytes(Path.Combine(client.SavePath, "lesson.bin")));
            }
            await hostDone.Task.WaitAsync(TimeSpan.FromSeconds(20));
            // The last progress value reported must be 100 once the file has gone to both clients.
            Assert.Equal(100, lastProgress);
        }

        [Fact]
        public async Task AnEmptyFileArrivesEmpty()
        {
            string source = Path.Combine(TempDir(), "empty.txt");
            File.WriteAllBytes(source, new byte[0]);
            int port = FreePort();
            new FileTransferHost { ListenerAddress = IPAddress.Loopback, ListenerPort = port }.Start(source, new List<string> { "pc-1" }, () => { });

            var (client, done) = ConnectClients(port, "pc-1")[0];
            Assert.Null(await done.WaitAsync(TimeSpan.FromSeconds(20)));
            Assert.Empty(File.ReadAllBytes(Path.Combine(client.SavePath, "empty.txt")));
        }

        [Fact]
        public async Task AClientThatStopsAnsweringFailsTheTransfer()
        {
            string source = Path.Combine(TempDir(), "lesson.txt");
            File.WriteAllText(source, "never confirmed");
            int port = FreePort();
            var hostResult = new TaskCompletionSource<string>();
            // A short ConfirmationTimeout makes the silent client fail the host well within the
            // test's 20-second wait.
            var host = new FileTransferHost { ListenerAddress = IPAddress.Loopback, ListenerPort = port, ConfirmationTimeout = 500, OnTransferFailed = reason => hostResult.TrySetResult(reason) };
            host.Start(source, new List<string> { "pc-1" }, () => hostResult.TrySetResult(null));

            using var silent = new TcpClient();
            silent.Connect(IPAddress.Loopback, port);
            // This raw client sends these bytes and then never answers, so only the confirmation
            // timeout can end the transfer.
            silent.GetStream().Write(new byte[] { 0, (byte)'p', (byte)'c', (byte)'-', (byte)'1' });

            Assert.NotNull(await hostResult.Task.WaitAsync(TimeSpan.FromSeconds(20)));
        }

        [Fact]
        public void StartWithAMissingFileThrows()
        {
            var host = new FileTransferHost { ListenerAddress = IPAddress.Loopback, ListenerPort = FreePort() };
            // Start checks that the file exists and throws before any client can connect.
            Assert.Throws<ArgumentException>(() => host.Start(Path.Combine(TempDir(), "none.txt"), new List<string>(), () => { }));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public async Task AFileThatCannotBeReadAfterStartFailsTheClientsAndTheHost(bool replacedByFolder)
        {
            string source = Path.Combine(TempDir(), "gone.txt");
            File.WriteAllText(source, "soon deleted");
            int port = FreePort();
            var hostResult = new TaskCompletionSource<string>();
            var host = new FileTransferHost { ListenerAddress = IPAddress.Loopback, ListenerPort = port, OnTransferFailed = reason => hostResult.TrySetResult(reason) };
            host.Start(source, new List<string> { "pc-1", "pc-2" }, () => hostResult.TrySetResult(null));
            // The file goes after Start has passed its check. With replacedByFolder, a folder then
            // takes the path, so opening fails in a different way. Either way, every client must
            // fail with a reason containing "being used", and so must the host.
            File.Delete(source);
            if (replacedByFolder)
                Directory.CreateDirectory(source);

            foreach (var (_, done) in ConnectClients(port, "pc-1", "pc-2"))
                Assert.Contains("being used", await done.WaitAsync(TimeSpan.FromSeconds(20)));
            Assert.NotNull(await hostResult.Task.WaitAsync(TimeSpan.FromSeconds(20)));
        }
    }
}
