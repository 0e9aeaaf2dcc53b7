using System;

namespace GALLANIX.Teacher.UI
{
	/// <summary>
	/// One lesson: its title and when it started.
	/// </summary>
	[Serializable]
	public class Session
	{
		public string Title { get; set; }
		public DateTime Start { get; set; }
	}
}
