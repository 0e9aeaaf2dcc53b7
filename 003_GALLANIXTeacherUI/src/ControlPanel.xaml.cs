/*
 * Main window that shows one view at a time inside ViewControl. The constructor limits the window
 * size, initializes WindowManager with this window, builds every view once and starts on
 * InitialScan. SetCurrentView tells the outgoing view it is unloaded, swaps in the new view and
 * tells it that it is loaded. The numeric value of the current view id sets the window's
 * behaviour. Ids at or below zero hide the return-to-home button, and a negative id makes the
 * close button shut the app at once. Any other id opens the CloseSession window.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using GALLANIX.Teacher.UI.Interfaces;
using GALLANIX.Teacher.UI.Windows.ControlPanel.Views;

namespace GALLANIX.Teacher.UI
{
	/// <summary>
	/// Interaction logic for ControlPanel.xaml
	/// </summary>
	public partial class ControlPanel : Window
	{
		/// <summary>
		/// ReturnToHomeHandler, HandleReturnToHome and the close button all compare this value with
		/// zero.
		/// </summary>
		public ControlPanelView CurrentViewId { get; private set; }
		public UserControl CurrentView { get; private set; }


		public Dictionary<ControlPanelView, UserControl> ControlPanelViews;
		public ControlPanel()
		{
			// Lets the maximized window be 24 units wider and 12 units taller than the desktop
			// work area.
			this.MaxWidth = SystemParameters.WorkArea.Width + 24;
			this.MaxHeight = SystemParameters.WorkArea.Height + 12;

			InitializeComponent();

			WindowManager.Initialize(this);

			// Each view is created once here, and later switches reuse the same instance.
			ControlPanelViews = new Dictionary<ControlPanelView, UserControl>
			{
				{ ControlPanelView.InitialScan, new InitialScan() },
				{ ControlPanelView.Welcome, new WelcomeView() },
				{ ControlPanelView.Home, new Home() },
				{ ControlPanelView.ScreenView, new ScreenView() },
				{ ControlPanelView.NotifyView, new NotifyView() },
				{ ControlPanelView.AppControlView, new AppControlView() },
                { ControlPanelView.FileTransferView, new FileTransferView() },
				{ ControlPanelView.PresentingView, new PresentingView() },
				{ ControlPanelView.SettingsView, new SettingsView() },
			};

			SetCurrentView(ControlPanelView.InitialScan);

			Application.Current.MainWindow = this;
		}

		public void SetCurrentView(ControlPanelView view)
		{
			(CurrentView as IViewLifecycle)?.OnViewUnloaded();
			// An id that is not in the dictionary throws KeyNotFoundException here, before any
			// state changes.
			ViewControl.Content = ControlPanelViews[view];
			CurrentView = ControlPanelViews[view];
			CurrentViewId = view;

			// For example, a view id of 0 or less collapses the button and its background.
			HandleReturnToHome(CurrentViewId <= 0);
			(CurrentView as IViewLifecycle).OnViewLoaded();
		}

		private void RTH_Enter(object sender, MouseEventArgs e) => ReturnToHome_BG.Fill = Utils.BrushSolidColor("#FF0066CC");
		private void RTH_Leave(object sender, MouseEventArgs e) => ReturnToHome_BG.Fill = Utils.BrushSolidColor("#00000000");

		private void HandleReturnToHome(bool isHome)
		{
			var vis = isHome ? Visibility.Collapsed : Visibility.Visible;
			ReturnToHome.Visibility = vis;
			ReturnToHome_BG.Visibility = vis;
		}

		private void Window_MouseDown(object sender, MouseButtonEventArgs e)
		{
			var MousePos = e.GetPosition(this);
			if (MousePos.Y <= 64d)
			{
				// drag window
				if (e.ChangedButton == MouseButton.Left && e.ClickCount == 1)
					DragMove();

				// maximize window
				if (e.ChangedButton == MouseButton.Left && e.ClickCount == 2)
				{
					WindowState = WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;

					WinButton_Maximize.Source = Utils.ImageSourceFromResource("Images/WindowState/" + this.WindowState.ToString() + ".png");
					// Adds a 5-unit margin around the content while maximized and removes it in
					// normal state.
					WindowGrid.Margin = new Thickness(WindowState == WindowState.Maximized ? 5 : 0);
				}
			}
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


		private void ReturnToHomeHandler(object sender, MouseButtonEventArgs e)
		{
			// Only views with positive ids go back to Home, which matches the button being hidden
			// for the others.
			if(CurrentViewId > 0)
				SetCurrentView(ControlPanelView.Home);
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
					WindowGrid.Margin = new Thickness(WindowState == WindowState.Maximized ? 5 : 0);
				}
				else if(btn.Name == "WinButton_Close")
				{
					// With a negative id the app shuts down at once. Otherwise the panel is hidden
					// and CloseSession handles the shutdown after asking for a session name.
					if (CurrentViewId < 0)
					{
						var app = (App)Application.Current;
						app.SafeCloseApplication();
					}
					else
					{
						Hide();
						WindowManager.CloseSession.Open();
					}
				}
			}
		}

        private void Window_Closed(object sender, EventArgs e)
        {
			// This cast has no null check, so the current view must implement IViewLifecycle when
			// the window closes.
			var view = CurrentView as IViewLifecycle;
			view.OnViewUnloaded();
        }
    }
}
