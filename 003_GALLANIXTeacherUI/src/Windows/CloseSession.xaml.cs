/*
 * Window that confirms ending the session and names it. Open copies the current session title into
 * the name box and shows the window. Returning hides it and shows the control panel again. Any
 * close of this window stores the typed name as the session title and runs SafeCloseApplication,
 * so closing it ends the application.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows.Media;
using System.Windows.Controls;
using GALLANIX.Teacher.UI.Properties;
using System;

namespace GALLANIX.Teacher.UI.Windows
{
	/// <summary>
	/// Interaction logic for CloseSession.xaml
	/// </summary>
	public partial class CloseSession : Window
	{
        public CloseSession()
        {
            InitializeComponent();
        }

		private void WindowButton_MouseEnter(object sender, MouseEventArgs e)
		{
			if (sender is Image btn)
			{
				var rect = (Rectangle)WinControls.FindName(btn.Name + "_BG");
				if (btn.Name == "WinButton_Close")
					rect.Fill = new SolidColorBrush(Utils.SolidColor("#FFE04239"));
				else
					rect.Fill = new SolidColorBrush(Utils.SolidColor("#FF495057"));
			}
		}

		private void WindowButton_MouseLeave(object sender, MouseEventArgs e)
		{
			var rect = (Rectangle)WinControls.FindName(((Image)sender).Name + "_BG");
			rect.Fill = null;
		}

		private void WindowButton_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if (sender is Image btn)
			{
				if (btn.Name == "WinButton_Minimize")
					WindowState = WindowState.Minimized;
				else if (btn.Name == "WinButton_Maximize")
				{
					WindowState = WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;

					btn.Source = Utils.ImageSourceFromResource("Images/WindowState/" + this.WindowState.ToString() + ".png");
				}
			}
		}

        /// <summary>
        /// Hides the window rather than closing it, because a close would trigger Window_Closed and
        /// shut the application down.
        /// </summary>
        public void ReturnToCP_MouseDown(object sender, MouseEventArgs e)
        {
            Hide();
            WindowManager.ControlPanel.Show();
        }

        public void ConfirmEndSession_MouseDown(object sender, MouseEventArgs e)
        {
            // An empty or whitespace-only name keeps the window open.
            if (!string.IsNullOrWhiteSpace(SessionName.Text))
                Close();
        }

		private void Window_MouseDown(object sender, MouseButtonEventArgs e)
		{
			var MousePos = e.GetPosition(this);
			// The drag area here is the top 120 units, taller than the 64 used by the other
			// windows.
			if (MousePos.Y <= 120d)
			{
				// drag window
				DragMove();
			}
		}

		private void Window_Closed(object sender, EventArgs e)
		{
			// The title is set before SafeCloseApplication, whose SaveState call then stores it
			// with the session.
			PersistentState.CurrentSession.Title = SessionName.Text;
			var app = (App)Application.Current;
			app.SafeCloseApplication();
		}

		internal void Open()
        {
			SessionName.Text = PersistentState.CurrentSession.Title;
            Show();
        }
	}
}
