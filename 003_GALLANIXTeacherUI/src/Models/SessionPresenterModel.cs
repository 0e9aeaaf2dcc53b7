namespace GALLANIX.Teacher.UI.Models
{
	/// <summary>
	/// Details is computed once when the list loads and does not refresh.
	/// </summary>
	public class SessionPresenterModel
	{
		public string Title { get; set; }
		public string Details { get; set; }
		public Session SessionObj { get; set; }
	}
}
