using GALLANIX.Core.Languages;
using GALLANIX.Networking.Packets;
using GALLANIX.Networking.Server;
using GALLANIX.Teacher.UI.Windows.ControlPanel.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace GALLANIX.Teacher.UI.Models
{
	class ShowStudentAction : CPanelActionModel
	{
		public ShowStudentAction()
			: base("SHOW_STUDENT", "/Images/Icons/RemoteDesktop.png", Locale.REMOTE_CONTROL, false)
		{
		}

		public override void HandleAction(List<Connection> SelectedUsers)
		{
			// Only the first selected connection is viewed.
			if (SelectedUsers.Count > 0)
			{
				var user = SelectedUsers.First();
				IPAddress ip = IPAddress.Parse(user.Address);
				// The student is told to start serving its screen before the client connects.
				ConnectionManager.Socket.Send(ip, new CommandPacket(Networking.Client.ClientIP.ToString(), CommandType.StartRemoteView));
				user.IsPingingBlocked = true;
				WindowManager.ControlPanel.SetCurrentView(ControlPanelView.ScreenView);
				// The client is started only if the switch actually produced a ScreenView.
				if (WindowManager.ControlPanel.CurrentView is ScreenView view)
				{
					view.SetControlledConnection(user);
					view.ScreenControl.LoadClient();
					view.ScreenControl.Client.Latency = 40;
					try
					{
						view.ScreenControl.Client.Start(ip, 1904);
					}
					catch (Exception e)
					{
						// The student can't be reached: say so, and let it be pinged again.
						view.StudentName.Text += " - " + e.Message;
						user.IsPingingBlocked = false;
					}
				}
			}
		}
	}
}
