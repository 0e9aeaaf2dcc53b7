using GALLANIX.Core.Languages;
using System.Collections.Generic;

namespace GALLANIX.Teacher.UI.Models
{
	class StudentGuideAction : CPanelActionModel
	{
		/// <summary>
		/// The title is a fixed string, not a Locale key.
		/// </summary>
		public StudentGuideAction() : base("STUDENT_GUIDE", "/Images/Icons/Search.png", "Guide students", false)
		{
		}

		public override void HandleAction(List<Connection> SelectedUsers)
		{
		}
	}
}
