using GALLANIX.Teacher.UI.Interfaces;
using System.Windows.Controls;

namespace GALLANIX.Teacher.UI.Windows.ControlPanel.Views
{
	/// <summary>
	/// Shows one student's screen.
	/// </summary>
	public partial class ScreenView : UserControl, IViewLifecycle
	{
		Connection ControlledConnection;

		public ScreenView()
		{
			InitializeComponent();
		}

		public void SetControlledConnection(Connection connection)
		{
			ControlledConnection = connection;
			StudentName.Text = $"{connection.ComputerDetails.UserName} ({connection.ComputerDetails.MachineName})";
		}

		public void OnViewLoaded()
		{
		}

		/// <summary>
		/// Stops viewing and lets the student be pinged again.
		/// </summary>
		public void OnViewUnloaded()
		{
			ScreenControl.Client?.Stop();
			if (ControlledConnection != null)
				ControlledConnection.IsPingingBlocked = false;
		}
	}
}
