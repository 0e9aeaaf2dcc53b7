using GALLANIX.Core.Languages;
using System.Collections.Generic;

namespace GALLANIX.Teacher.UI.Models
{
	class FileTransferAction : CPanelActionModel
	{
		public FileTransferAction()
			: base("FILE_TRANSFER", "/Images/Icons/FileTransfer.png", Locale.TRANSFER_FILES_ACTION, false)
		{
		}

		public override void HandleAction(List<Connection> SelectedUsers)
		{
			WindowManager.ControlPanel.SetCurrentView(ControlPanelView.FileTransferView);
		}
	}
}
