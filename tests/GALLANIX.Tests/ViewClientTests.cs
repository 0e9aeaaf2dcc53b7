using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using GALLANIX.RemoteView;
using Xunit;

namespace GALLANIX.Tests
{
    public class ViewClientTests
    {
        [Fact]
        public void EachRequestedFrameIsRaisedWhole()
        {
            var host = new TcpListener(IPAddress.Loopback, 0);
            host.Start();
            var frames = new BlockingCollection<byte[]>();
            var client = new ViewClient { Latency = 0 };
            client.FrameReceived += frames.Add;
            client.Start(IPAddress.Loopback, ((IPEndPoint)host.LocalEndpoint).Port);

            var stream = host.AcceptTcpClient().GetStream();
            for (byte frame = 1; frame <= 2; frame++)
            {
                // The client asks for each frame by sending the byte 1.
                Assert.Equal(1, stream.ReadByte());
                var image = new byte[70000];
                Array.Fill(image, frame);
                stream.Write(BitConverter.GetBytes(image.Length));
                // The frame is split over two writes with a flush between them. The client must
                // wait for the length's full count of bytes before raising the frame.
                stream.Write(image, 0, 30000);
                stream.Flush();
                stream.Write(image, 30000, 40000);
                Assert.True(frames.TryTake(out var received, 5000));
                Assert.Equal(image, received);
            }
            client.Stop();
            host.Stop();
        }
    }
}
