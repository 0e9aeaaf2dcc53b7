namespace GALLANIX.Teacher.UI
{
	/// <summary>
	/// Values are explicit; the views before Home sit at negative numbers.
	/// </summary>
	public enum ControlPanelView
	{
		InitialScan = -2,
		Welcome = -1,
		Home = 0,
		ScreenView = 1,
		NotifyView = 2,
		AppControlView = 3,
		FileTransferView = 4,
		PresentingView = 5,
		SettingsView = 6,
	}
}
