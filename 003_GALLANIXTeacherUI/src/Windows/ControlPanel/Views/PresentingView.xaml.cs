using GALLANIX.Teacher.UI.Interfaces;
using GALLANIX.Teacher.UI.Models;
using System.Windows;
using System.Windows.Controls;

namespace GALLANIX.Teacher.UI.Windows.ControlPanel.Views
{
	/// <summary>
	/// Shown while the teacher's screen is presented; leaving it stops the presentation.
	/// </summary>
	public partial class PresentingView : UserControl, IViewLifecycle
	{
		public PresentingView()
		{
			InitializeComponent();
		}

		private void StopPresenting_Click(object sender, RoutedEventArgs e)
			=> WindowManager.ControlPanel.SetCurrentView(ControlPanelView.Home);

		public void OnViewLoaded()
		{
		}

		public void OnViewUnloaded() => PresentationAction.ViewHost.Stop();
	}
}
