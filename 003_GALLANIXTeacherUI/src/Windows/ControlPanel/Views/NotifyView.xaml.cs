using GALLANIX.Networking.Packets;
using GALLANIX.Networking.Server;
using GALLANIX.Teacher.UI.Interfaces;
using System.Windows;
using System.Windows.Controls;

namespace GALLANIX.Teacher.UI.Windows.ControlPanel.Views
{
	/// <summary>
	/// Sends a notification to every student.
	/// </summary>
	public partial class NotifyView : UserControl, IViewLifecycle
	{
		public NotifyView()
		{
			InitializeComponent();
		}

		private void Send_Click(object sender, RoutedEventArgs e)
		{
			if (string.IsNullOrWhiteSpace(NotificationText.Text))
				return;

			ConnectionManager.Socket.SendToAll(new CommandPacket(Networking.Client.ClientIP.ToString(), CommandType.Notify, NotificationText.Text));
			NotificationText.Text = "";
			WindowManager.ControlPanel.SetCurrentView(ControlPanelView.Home);
		}

		public void OnViewLoaded()
		{
		}

		public void OnViewUnloaded()
		{
		}
	}
}
