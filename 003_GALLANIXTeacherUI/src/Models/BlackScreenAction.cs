using GALLANIX.Core.Languages;
using GALLANIX.Networking;
using GALLANIX.Networking.Packets;
using GALLANIX.Networking.Server;
using System.Collections.Generic;

namespace GALLANIX.Teacher.UI.Models
{
	public class BlackScreenAction : CPanelActionModel
	{
		/// <summary>
		/// Static, so all instances share one on/off state.
		/// </summary>
		public static bool BlackScreenActive { get; private set; } = false;

		public BlackScreenAction() : base("BLACK_SCREEN", "/Images/Icons/BlackScreen.png", Locale.BLACK_SCREEN_ACTION, true)
		{
		}

		public override void HandleAction(List<Connection> SelectedUsers)
		{
			// The flag flips even with nobody connected, so after that the next press sends the
			// opposite command.
			BlackScreenActive = !BlackScreenActive;

			var activity = BlackScreenActive ? CommandType.StartBlackScreen : CommandType.StopBlackScreen;

			if (ConnectionManager.UserCount > 0)
				ConnectionManager.Socket.SendToAll(new CommandPacket(Networking.Client.ClientIP.ToString(), activity));
		}
	}
}
