using GALLANIX.Core.Languages;
using System.Collections.Generic;

namespace GALLANIX.Teacher.UI.Models
{
	/// <summary>
	/// The selection is ignored; this action only switches the panel to the app control view.
	/// </summary>
	class ApplicationControlAction : CPanelActionModel
	{
		public ApplicationControlAction() : base("APP_CONTROL", "/Images/Icons/App.png", Locale.CONTROL_APPS_ACTION, false)
		{
		}

		public override void HandleAction(List<Connection> SelectedUsers)
		{
			WindowManager.ControlPanel.SetCurrentView(ControlPanelView.AppControlView);
		}
	}
}
