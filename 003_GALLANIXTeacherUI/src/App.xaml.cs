/*
 * Starts the teacher app by registering packet handlers, restoring saved state, stamping the
 * session start and creating the network client. SafeCloseApplication shuts down in a fixed order.
 */
using GALLANIX.Networking.Packets.Management;
using GALLANIX.Networking.Server;
using GALLANIX.Teacher.Networking;
using GALLANIX.Teacher.Processing;
using GALLANIX.Core.Languages;
using GALLANIX.Teacher.UI.Windows.ControlPanel;
using System;
using System.Windows;

namespace GALLANIX.Teacher.UI
{
	/// <summary>
	/// Interaction logic for App.xaml
	/// </summary>
	public partial class App : Application
	{
		Client Client;

		protected override void OnStartup(StartupEventArgs e)
		{
			base.OnStartup(e);

			PacketManager.Load(new MasterPacketHandler());

			PersistentState.LoadState();
			PersistentState.CurrentSession.Start = DateTime.Now;

			// A saved language of "Default" leaves the system culture in place.
			if (PersistentState.Language != "Default")
				Locale.Culture = new System.Globalization.CultureInfo(PersistentState.Language);

			Client = new Client();
			ConnectionManager.SetSocket(Client);
		}

		public void SafeCloseApplication()
		{
			// The session is ended and the client stopped before SaveState runs, so the saved
			// state includes the finished session.
			PersistentState.EndSession();
			Client.Stop();
			PersistentState.SaveState();

			WindowManager.CloseAll();
		}
	}
}
