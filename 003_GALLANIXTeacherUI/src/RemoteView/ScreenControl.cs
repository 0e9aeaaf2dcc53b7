using GALLANIX.Teacher.UI;
using System.Windows.Controls;

namespace GALLANIX.RemoteView
{
	/// <summary>
	/// Shows the frames of a ViewClient.
	/// </summary>
	public class ScreenControl : UserControl
	{
		readonly Image Screen = new Image();

		public ViewClient Client { get; private set; }

		public ScreenControl()
		{
			Content = Screen;
		}

		/// <summary>
		/// Replaces the client with a new one whose frames this control shows.
		/// </summary>
		public void LoadClient()
		{
			Client?.Stop();
			Client = new ViewClient();
			Client.FrameReceived += frame => Dispatcher.Invoke(() => Screen.Source = Utils.ImageFromBytes(frame));
		}
	}
}
