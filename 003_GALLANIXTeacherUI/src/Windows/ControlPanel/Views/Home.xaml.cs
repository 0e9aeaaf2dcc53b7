using GALLANIX.Networking.Packets;
using GALLANIX.Teacher.UI.Interfaces;
using GALLANIX.Teacher.UI.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace GALLANIX.Teacher.UI.Windows.ControlPanel.Views
{
	/// <summary>
	/// The student tiles and a button for each action.
	/// </summary>
	public partial class Home : UserControl, IViewLifecycle
	{
		const int ActionCooldownMS = 1000;

		public ConnectionModelCollection Connections { get; } = new ConnectionModelCollection();

		public List<Connection> SelectedConnections
			=> ConnectionList.SelectedItems.Cast<ConnectionPresenterModel>().Select(model => model.Connection).ToList();

		public Home()
		{
			InitializeComponent();
			ActionList.ItemsSource = new List<CPanelActionModel>
			{
				new BlackScreenAction(), new ChatAction(), new PowerOptionsAction(), new PresentationAction(), new ShowStudentAction(),
				new NotificationAction(), new ApplicationControlAction(), new FileTransferAction(), new StudentGuideAction()
			};
			ConnectionList.ItemsSource = Connections;
		}

		/// <summary>
		/// Adds count to the unread messages of the student at address; a negative count (the
		/// chat was opened) clears them.
		/// </summary>
		public void UpdateMessageCount(string address, int count)
		{
			Dispatcher.Invoke(() =>
			{
				var model = Connections.GetByAddress(address);
				if (model == null)
					return;
				int.TryParse(model.NewMessageCount, out int unread);
				model.NewMessageCount = (count < 0 ? 0 : unread + count).ToString();
			});
		}

		private void Action_Click(object sender, RoutedEventArgs e)
		{
			var button = (Button)sender;
			var action = (CPanelActionModel)button.DataContext;
			if (action.OnCooldown)
				return;

			action.Activate(ActionCooldownMS);
			if (action.UsesIndicator)
				((Panel)button.Content).Children[2].Visibility = action.ToggleIndicator() ? Visibility.Visible : Visibility.Collapsed;
		}

		private void PowerOption_Click(object sender, RoutedEventArgs e)
			=> PowerOptionsAction.HandleMenu((CommandType)Enum.Parse(typeof(CommandType), (string)((Button)sender).Tag));

		private void CancelMenu_Click(object sender, RoutedEventArgs e) => PowerOptionsAction.CloseMenu();

		private void Settings_Click(object sender, RoutedEventArgs e)
			=> WindowManager.ControlPanel.SetCurrentView(ControlPanelView.SettingsView);

		public void OnViewLoaded()
		{
		}

		public void OnViewUnloaded()
		{
		}
	}
}
