using GALLANIX.Core.Languages;
using System.Collections.Generic;

namespace GALLANIX.Teacher.UI.Models
{
	class NotificationAction : CPanelActionModel
	{
		public NotificationAction() : base("NOTIFICATION", "/Images/Icons/Notify.png", Locale.NOTIFY_STUDENTS_ACTION, false)
		{
		}

		public override void HandleAction(List<Connection> SelectedUsers)
		{
			WindowManager.ControlPanel.SetCurrentView(ControlPanelView.NotifyView);
		}
	}
}
