using GALLANIX.Core.Languages;
using GALLANIX.Networking.Packets;
using GALLANIX.Networking.Server;
using System.Collections.Generic;

namespace GALLANIX.Teacher.UI.Models
{
	public class PresentationAction : CPanelActionModel
	{
		public static bool BlackScreenActive { get; private set; } = false;

		public static GALLANIX.RemoteView.ViewHost ViewHost { get; private set; }

		public PresentationAction() : base("PRESENTATION", "/Images/Icons/Project.png", Locale.PRESENTATION_ACTION, false)
		{
			ViewHost = new RemoteView.ViewHost();
		}

		public override void HandleAction(List<Connection> Selection)
		{
			// An empty selection targets everyone connected.
			var users = Selection.Count > 0 ? Selection.ToArray() : ConnectionManager.GetEveryone();

			// Replaced on every call, so stopping unblocks pinging only for this call's targets.
			ViewHost.OnStopped = () =>
			{
				System.Threading.Tasks.Parallel.ForEach(users, conn => conn.IsPingingBlocked = false);
			};
			ViewHost.Start(null, 1914);

			System.Threading.Tasks.Parallel.ForEach(users, conn =>
			{
				ConnectionManager.Socket.Send(conn.Socket, new CommandPacket(Networking.Client.ClientIP.ToString(), CommandType.EnterPresentationMode), null);
				// Pinging stays blocked while presenting, until OnStopped runs.
				conn.IsPingingBlocked = true;
			});

			WindowManager.ControlPanel.SetCurrentView(ControlPanelView.PresentingView);
		}
	}
}
