using GALLANIX.Teacher.UI.Windows;
using System.Windows;

namespace GALLANIX.Teacher.UI
{
	/// <summary>
	/// Holds the app's windows: the control panel and the hidden end-session and chat windows.
	/// </summary>
	public static class WindowManager
	{
		public static ControlPanel ControlPanel { get; private set; }
		public static CloseSession CloseSession { get; private set; }
		public static ChatWindow Chat { get; private set; }
		public static bool Initialized { get; private set; }

		public static void Initialize(ControlPanel controlPanel)
		{
			ControlPanel = controlPanel;
			CloseSession = new CloseSession();
			Chat = new ChatWindow();
			Initialized = true;
		}

		/// <summary>
		/// Shuts the application down; later calls do nothing.
		/// </summary>
		public static void CloseAll()
		{
			if (!Initialized)
				return;

			Initialized = false;
			Application.Current.Shutdown();
		}
	}
}
