using GALLANIX.Core;
using System.Collections.Generic;

namespace GALLANIX.Networking.Packets.Management
{
    public interface IPacketHandler
    {
        void HandlePacket(Packet packet, string address);
    }

    /// <summary>
    /// Cuts the byte streams of the connections into packets and hands them to the loaded handler.
    /// </summary>
    public static class PacketManager
    {
        static IPacketHandler Handler;

        public static void Load(IPacketHandler handler) => Handler = handler;

        /// <summary>
        /// Appends one read to a connection's pending bytes and handles every packet it completes;
        /// the rest stays pending for the next read.
        /// </summary>
        public static void Receive(List<byte> pending, byte[] buffer, int bytesRead, string address)
        {
            byte[] marker = BuildCore.EOP_MARKER;
            int searchFrom = System.Math.Max(0, pending.Count - marker.Length + 1);
            for (int i = 0; i < bytesRead; i++)
                pending.Add(buffer[i]);

            for (int end = searchFrom; end + marker.Length <= pending.Count; end++)
            {
                int matched = 0;
                while (matched < marker.Length && pending[end + matched] == marker[matched])
                    matched++;
                if (matched < marker.Length)
                    continue;

                byte[] xml = pending.GetRange(0, end).ToArray();
                pending.RemoveRange(0, end + marker.Length);
                end = -1;
                Handler?.HandlePacket(Packet.FromBytes(xml), address);
            }
        }
    }
}
