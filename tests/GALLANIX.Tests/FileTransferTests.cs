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
            host.Start(source, new List<string> { "pc-1", "pc-2" }, () => hostDone.TrySetResult(true));

            var clients = ConnectClients(port, "pc-1", "pc-2");

            foreach (var (client, done) in clients)
            {
                Assert.Null(await done.WaitAsync(TimeSpan.FromSeconds(20)));
                Assert.Equal(content, File.ReadAllBytes(Path.Combine(client.SavePath, "lesson.bin")));
            }
            await hostDone.Task.WaitAsync(TimeSpan.FromSeconds(20));
            Assert.Equal(100, lastProgress);
        }

        [Fact]
        public void StartWithAMissingFileThrows()
        {
            var host = new FileTransferHost { ListenerAddress = IPAddress.Loopback, ListenerPort = FreePort() };
            Assert.Throws<ArgumentException>(() => host.Start(Path.Combine(TempDir(), "none.txt"), new List<string>(), () => { }));
        }

        [Fact]
        public async Task AFileThatVanishesAfterStartFailsTheClients()
        {
            string source = Path.Combine(TempDir(), "gone.txt");
            File.WriteAllText(source, "soon deleted");
            int port = FreePort();
            var host = new FileTransferHost { ListenerAddress = IPAddress.Loopback, ListenerPort = port };
            host.Start(source, new List<string> { "pc-1", "pc-2" }, () => { });
            File.Delete(source);

            foreach (var (_, done) in ConnectClients(port, "pc-1", "pc-2"))
                Assert.Contains("being used", await done.WaitAsync(TimeSpan.FromSeconds(20)));
        }
    }
}
