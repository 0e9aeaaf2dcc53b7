namespace GALLANIX.Teacher.UI.Interfaces
{
	/// <summary>
	/// WelcomeView builds its list in OnViewLoaded rather than its constructor, so each load
	/// reflects current data.
	/// </summary>
	public interface IViewLifecycle
	{
		void OnViewLoaded();
		void OnViewUnloaded();
	}
}
