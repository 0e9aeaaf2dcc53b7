using GALLANIX.Core.Languages;
using GALLANIX.Networking.Packets;
using GALLANIX.Networking.Server;
using GALLANIX.Teacher.UI.Windows.ControlPanel.Views;
using System.Collections.Generic;
using System.Windows;

namespace GALLANIX.Teacher.UI.Models
{
	class PowerOptionsAction : CPanelActionModel
	{
		/// <summary>
		/// Static and overwritten on every HandleAction; HandleMenu sends to whatever was last
		/// recorded.
		/// </summary>
		private static Connection[] SelectedConnections;

		public PowerOptionsAction() : base("POWER_OPTIONS", "/Images/Icons/Power.png", Locale.SHUTDOWN_ACTION, false)
		{
		}

		public static void CloseMenu()
		{
			if (WindowManager.ControlPanel.CurrentView is Home home)
				home.ShutdownMenu.Visibility = Visibility.Collapsed;
		}

		/// <summary>
		/// Commands are sent here, when a menu entry is picked, not when the action is activated.
		/// </summary>
		public static void HandleMenu(CommandType command)
		{
			foreach (var connection in SelectedConnections)
			{
				ConnectionManager.Socket.Send(connection.Socket, new CommandPacket(Networking.Client.ClientIP.ToString(), command), null);
			}
			CloseMenu();
		}

		public override void HandleAction(List<Connection> SelectedUsers)
		{
			// The current view must be Home, or this cast throws.
			var home = (Home)WindowManager.ControlPanel.CurrentView;

			home.ShutdownMenu.Visibility = Visibility.Visible;

			SelectedConnections = SelectedUsers.Count > 0 ? SelectedUsers.ToArray() : ConnectionManager.GetEveryone();
		}
	}
}
