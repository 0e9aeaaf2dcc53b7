/*
 * Shows a chat with one connected computer. StartChat binds the window to that connection's
 * message list and shows it on the window's dispatcher thread. Sending a message adds the
 * teacher's text to the same list, sends a MessagePacket through the shared socket and refreshes
 * the list. Once WindowManager is initialized, closing the window only hides it, so StartChat can
 * show it again.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using GALLANIX.Networking;
using GALLANIX.Networking.Packets;
using GALLANIX.Networking.Server;

namespace GALLANIX.Teacher.UI
{
	/// <summary>
	/// Interaction logic for ChatWindow.xaml
	/// </summary>
	public partial class ChatWindow : Window
	{
		/// <summary>
		/// Set by StartChat and read by Button_Click, so StartChat must run before a message is
		/// sent.
		/// </summary>
		Connection chatConnection;



		public ChatWindow()
		{
			InitializeComponent();
		}

		public void StartChat(Connection connection)
		{
			chatConnection = connection;

			string UserDetails = $"{ connection.ComputerDetails.UserName } ({ connection.ComputerDetails.MachineName })";


			var home = (Windows.ControlPanel.Views.Home)WindowManager.ControlPanel.ControlPanelViews[ControlPanelView.Home];
			// Reports -1 to the home view's message count for this computer's address when the
			// chat opens.
			home.UpdateMessageCount(connection.Address, -1);


			// Dispatcher.Invoke runs these UI updates on the window's thread even when StartChat
			// is called from another thread.
			this.Dispatcher.Invoke(new Action(() =>
			{
				Title = "Chat - " + UserDetails;
				// Binds directly to the connection's collection; UpdateMessages calls Refresh to
				// show items added to it.
				MessagesList.ItemsSource = chatConnection.Messages;
				this.Show();
			}));
		}

		private void WindowButton_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if (sender is Image btn)
			{
				if (btn.Name == "WinButton_Minimize")
				{
					this.WindowState = WindowState.Minimized;
				}
				if (btn.Name == "WinButton_Maximize")
				{
					WindowState = WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;

					// The icon path follows the new state name, so a maximized window loads
					// "Images/WindowState/Maximized.png".
					btn.Source = Utils.ImageSourceFromResource("Images/WindowState/" + this.WindowState.ToString() + ".png");
				}
				if (btn.Name == "WinButton_Close")
				{
					Close();
				}
			}
		}

		private void WindowButton_MouseEnter(object sender, MouseEventArgs e)
		{
			if (sender is Image btn)
			{
				// Each button image has a matching background rectangle named with a "_BG" suffix,
				// for example WinButton_Close_BG.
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

		private void WindowMouseDown(object sender, MouseButtonEventArgs e)
		{
			var MousePos = e.GetPosition(this);
			// Only the top 64 units of the window act as a title bar for dragging and double-click
			// maximize.
			if (MousePos.Y <= 64d)
			{
				// drag window
				if (e.ChangedButton == MouseButton.Left && e.ClickCount == 1)
					DragMove();

				if (e.ChangedButton == MouseButton.Left && e.ClickCount == 2)
				{
					WindowState = WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;

					WinButton_Maximize.Source = Utils.ImageSourceFromResource("Images/WindowState/" + this.WindowState.ToString() + ".png");
				}
			}
		}

		private void Button_Click(object sender, RoutedEventArgs e)
		{
			var msg = MessageInput.Text;

			if (string.IsNullOrWhiteSpace(msg))
				return;

			// Text over 150 characters is dropped without any message, and the input box keeps the
			// text.
			if (msg.Length > 150)
				return;

			MessageInput.Text = "";

			// The message is added locally before sending and is labelled "Teacher".
			chatConnection.Messages.Add(new Message(msg, "Teacher"));
			// The packet carries this client's IP address and the message text.
			ConnectionManager.Socket.Send(chatConnection.Socket, new MessagePacket(Networking.Client.ClientIP.ToString(), msg), null);

			UpdateMessages();
		}

		public void UpdateMessages()
		{
			this.Dispatcher.Invoke(new Action(() => MessagesList.Items.Refresh()));
		}

		private void Window_Closing(object sender, CancelEventArgs e)
		{
			// Before WindowManager is initialized, the window closes normally.
			if (!WindowManager.Initialized)
				return;

			try
			{
				// Cancelling the close and hiding the window keeps this instance for later chats.
				// If Hide throws, the cancel is undone and the window closes.
				e.Cancel = true;
				Hide();
			}
			catch
			{
				e.Cancel = false;
			}
		}
	}
}
