using GALLANIX.Core.Languages;
using GALLANIX.Networking;
using GALLANIX.Networking.Server;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace GALLANIX.Teacher.UI.Models
{
	public class ChatAction : CPanelActionModel
	{
		public ChatAction() : base("CHAT", "/Images/Icons/Chat.png", Locale.TALK_TO_STUDENT_ACTION, false)
		{
		}

		/// <summary>
		/// Only the first selected connection is used. Address must be an IP literal, since
		/// IPAddress.Parse throws otherwise.
		/// </summary>
		public override void HandleAction(List<Connection> SelectedUsers)
		{
			if (SelectedUsers.Count > 0)
			{
				var user = SelectedUsers.First();
				ConnectionManager.Socket.StartReceiving(IPAddress.Parse(user.Address));
				WindowManager.Chat.StartChat(user);
			}
		}
	}
}
