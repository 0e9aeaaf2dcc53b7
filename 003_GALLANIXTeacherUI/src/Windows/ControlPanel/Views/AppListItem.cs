/*
 * Plain data row holding an app's name, process name and usage text.
 */
namespace GALLANIX.Teacher.UI.Windows.ControlPanel.Views
{
	public class AppListItem
	{
		public string AppName { get; set; }
		public string ProcessName { get; set; }
		public string Usage { get; set; }
	}
}
