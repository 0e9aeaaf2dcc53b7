using GALLANIX.Networking.Packets;
using GALLANIX.Networking.Server;
using GALLANIX.Teacher.UI.Interfaces;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace GALLANIX.Teacher.UI.Windows.ControlPanel.Views
{
	/// <summary>
	/// Lists the students' apps and blocks or unblocks them.
	/// </summary>
	public partial class AppControlView : UserControl, IViewLifecycle
	{
		readonly ObservableCollection<AppListItem> Allowed = new ObservableCollection<AppListItem>();
		readonly ObservableCollection<AppListItem> Disallowed = new ObservableCollection<AppListItem>();

		public AppControlView()
		{
			InitializeComponent();
			AllowedList.ItemsSource = Allowed;
			DisallowedList.ItemsSource = Disallowed;
		}

		/// <summary>
		/// Adds each app that neither list holds yet to the allowed apps.
		/// </summary>
		public void AddApps(IEnumerable<AppEntry> apps)
		{
			foreach (var app in apps)
				if (!Allowed.Concat(Disallowed).Any(item => item.ProcessName == app.ProcessName))
					Allowed.Add(new AppListItem { AppName = app.AppName, ProcessName = app.ProcessName, Usage = app.Usage });
		}

		static void SendToAll(CommandType command, string processName = null)
			=> ConnectionManager.Socket.SendToAll(new CommandPacket(Networking.Client.ClientIP.ToString(), command, processName));

		private void Disallow_Click(object sender, RoutedEventArgs e)
		{
			if (AllowedList.SelectedItem is AppListItem app)
			{
				Allowed.Remove(app);
				Disallowed.Add(app);
				SendToAll(CommandType.BlockApp, app.ProcessName);
			}
		}

		private void Delete_Click(object sender, RoutedEventArgs e)
		{
			if (DisallowedList.SelectedItem is AppListItem app)
			{
				Disallowed.Remove(app);
				Allowed.Add(app);
				SendToAll(CommandType.UnblockApp, app.ProcessName);
			}
		}

		public void OnViewLoaded() => SendToAll(CommandType.ListApps);

		public void OnViewUnloaded()
		{
		}
	}
}
