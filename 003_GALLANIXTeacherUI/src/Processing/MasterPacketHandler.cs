using GALLANIX.Networking;
using GALLANIX.Networking.Packets;
using GALLANIX.Networking.Packets.Management;
using GALLANIX.Networking.Server;
using GALLANIX.Teacher.UI;
using GALLANIX.Teacher.UI.Models;
using GALLANIX.Teacher.UI.Windows.ControlPanel.Views;
using System.Windows;

namespace GALLANIX.Teacher.Processing
{
	/// <summary>
	/// Applies the students' packets to the connections and the views, on the UI thread.
	/// </summary>
	public class MasterPacketHandler : IPacketHandler
	{
		public void HandlePacket(Packet packet, string address)
		{
			var connection = ConnectionManager.Find(address);
			if (connection == null)
				return;

			Application.Current.Dispatcher.Invoke(() =>
			{
				var views = WindowManager.ControlPanel.ControlPanelViews;
				var home = (Home)views[ControlPanelView.Home];
				switch (packet)
				{
					case ComputerDetailsPacket details:
						connection.ComputerDetails = details.Details;
						// A student that reconnects replaces its old tile.
						home.Connections.Remove(home.Connections.GetByAddress(address));
						home.Connections.Add(new ConnectionPresenterModel(connection));
						break;
					case ScreenshotPacket screenshot:
						var model = home.Connections.GetByConnection(connection);
						if (model != null)
							model.Screenshot = Utils.ImageFromBytes(screenshot.Image);
						break;
					case MessagePacket message:
						connection.Messages.Add(new Message(message.Text, connection.ComputerDetails?.UserName));
						WindowManager.Chat.UpdateMessages();
						home.UpdateMessageCount(address, 1);
						break;
					case AppListPacket appList:
						((AppControlView)views[ControlPanelView.AppControlView]).AddApps(appList.Apps);
						break;
				}
			});
		}
	}
}
