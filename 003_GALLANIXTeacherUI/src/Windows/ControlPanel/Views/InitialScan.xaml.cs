using GALLANIX.Core;
using GALLANIX.Core.Languages;
using GALLANIX.Networking.Server;
using GALLANIX.Teacher.UI.Interfaces;
using GALLANIX.Teacher.UI.Models;
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace GALLANIX.Teacher.UI.Windows.ControlPanel.Views
{
	/// <summary>
	/// Connects to the saved student computers, or finds them on this machine's /24 network the
	/// first time, then moves on to the welcome view.
	/// </summary>
	public partial class InitialScan : UserControl, IViewLifecycle
	{
		public InitialScan()
		{
			InitializeComponent();
		}

		public void OnViewLoaded()
		{
			Task.Run(() =>
			{
				bool firstSetup = PersistentState.Installations.Count == 0;
				byte[] network = Networking.Client.ClientIP.GetAddressBytes();
				var addresses = firstSetup
					? Enumerable.Range(1, 254).Select(host => $"{network[0]}.{network[1]}.{network[2]}.{host}").ToList()
					: PersistentState.Installations.Select(installation => installation.Address).ToList();

				foreach (var address in addresses)
				{
					Dispatcher.Invoke(() => ScanStatus.Text = Intl.BuildLocale(Locale.NETWORK_SCAN_TEST_IP, new[] { address }));
					if (Probe(address) && ConnectionManager.Socket.StartReceiving(IPAddress.Parse(address)) && firstSetup)
						PersistentState.Installations.Add(new Installation(address));
				}

				Dispatcher.Invoke(() => WindowManager.ControlPanel.SetCurrentView(ControlPanelView.Welcome));
			});
		}

		/// <summary>
		/// Whether the student app answers on its port within about 200 ms.
		/// </summary>
		static bool Probe(string address)
		{
			using (var probe = new TcpClient())
			{
				try
				{
					return probe.ConnectAsync(address, BuildCore.USER_LISTENING_PORT).Wait(200) && probe.Connected;
				}
				catch (AggregateException)
				{
					return false;
				}
			}
		}

		public void OnViewUnloaded()
		{
		}
	}
}
