using GALLANIX.Teacher.UI.Interfaces;
using System.Windows;
using System.Windows.Controls;

namespace GALLANIX.Teacher.UI.Windows.ControlPanel.Views
{
	/// <summary>
	/// Forgets the saved computers, or everything, and scans again.
	/// </summary>
	public partial class SettingsView : UserControl, IViewLifecycle
	{
		public SettingsView()
		{
			InitializeComponent();
		}

		private void RedoSetup_Click(object sender, RoutedEventArgs e)
		{
			PersistentState.Installations.Clear();
			WindowManager.ControlPanel.SetCurrentView(ControlPanelView.InitialScan);
		}

		private void ResetApp_Click(object sender, RoutedEventArgs e)
		{
			PersistentState.Sessions.Clear();
			PersistentState.Language = "Default";
			RedoSetup_Click(sender, e);
		}

		public void OnViewLoaded()
		{
		}

		public void OnViewUnloaded()
		{
		}
	}
}
