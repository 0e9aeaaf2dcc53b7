using GALLANIX.Core;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;

namespace GALLANIX.Networking.Packets
{
    public enum CommandType
    {
        StartBlackScreen,
        StopBlackScreen,
        EnterPresentationMode,
        StartRemoteView,
        Shutdown,
        Restart,
        LogOut,
        Ping,
        /// <summary>Argument: the notification text.</summary>
        Notify,
        /// <summary>A FileTransferHost waits at the sender, port 9000.</summary>
        ReceiveFile,
        ListApps,
        /// <summary>Argument: the process name.</summary>
        BlockApp,
        /// <summary>Argument: the process name.</summary>
        UnblockApp
    }

    /// <summary>
    /// Travels as its DataContract XML (UTF-8) followed by BuildCore.EOP_MARKER; the XML writer
    /// escapes control characters, so the marker never occurs inside it.
    /// </summary>
    [DataContract]
    [KnownType(typeof(CommandPacket))]
    [KnownType(typeof(ComputerDetailsPacket))]
    [KnownType(typeof(ScreenshotPacket))]
    [KnownType(typeof(MessagePacket))]
    [KnownType(typeof(AppListPacket))]
    public abstract class Packet
    {
        static readonly DataContractSerializer Serializer = new DataContractSerializer(typeof(Packet));

        [DataMember] public string SenderIP { get; set; }

        protected Packet(string senderIP) => SenderIP = senderIP;

        public byte[] ToBytes()
        {
            using (var stream = new MemoryStream())
            {
                Serializer.WriteObject(stream, this);
                stream.Write(BuildCore.EOP_MARKER, 0, BuildCore.EOP_MARKER.Length);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Reads one packet's XML, without its marker.
        /// </summary>
        public static Packet FromBytes(byte[] xml) => (Packet)Serializer.ReadObject(new MemoryStream(xml));
    }

    [DataContract]
    public class CommandPacket : Packet
    {
        [DataMember] public CommandType Command { get; set; }
        [DataMember] public string Argument { get; set; }

        public CommandPacket(string senderIP, CommandType command, string argument = null) : base(senderIP)
        {
            Command = command;
            Argument = argument;
        }
    }

    [DataContract]
    public class ComputerDetailsPacket : Packet
    {
        [DataMember] public ComputerDetails Details { get; set; }

        public ComputerDetailsPacket(string senderIP, ComputerDetails details) : base(senderIP) => Details = details;
    }

    [DataContract]
    public class ScreenshotPacket : Packet
    {
        /// <summary>The encoded image file.</summary>
        [DataMember] public byte[] Image { get; set; }

        public ScreenshotPacket(string senderIP, byte[] image) : base(senderIP) => Image = image;
    }

    [DataContract]
    public class MessagePacket : Packet
    {
        [DataMember] public string Text { get; set; }

        public MessagePacket(string senderIP, string text) : base(senderIP) => Text = text;
    }

    /// <summary>
    /// One running application on a student computer.
    /// </summary>
    [DataContract]
    public class AppEntry
    {
        [DataMember] public string AppName { get; set; }
        [DataMember] public string ProcessName { get; set; }
        [DataMember] public string Usage { get; set; }
    }

    [DataContract]
    public class AppListPacket : Packet
    {
        [DataMember] public List<AppEntry> Apps { get; set; }

        public AppListPacket(string senderIP, List<AppEntry> apps) : base(senderIP) => Apps = apps;
    }
}
