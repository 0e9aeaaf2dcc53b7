using System.Runtime.Serialization;

namespace GALLANIX.Networking
{
    /// <summary>
    /// One chat line; shown as "Sender: Text".
    /// </summary>
    public class Message
    {
        public string Text { get; set; }
        public string Sender { get; set; }

        public Message(string text, string sender)
        {
            Text = text;
            Sender = sender;
        }

        public override string ToString() => Sender + ": " + Text;
    }

    /// <summary>
    /// Who is logged in on a student computer.
    /// </summary>
    [DataContract]
    public class ComputerDetails
    {
        [DataMember] public string UserName { get; set; }
        [DataMember] public string MachineName { get; set; }
    }
}
