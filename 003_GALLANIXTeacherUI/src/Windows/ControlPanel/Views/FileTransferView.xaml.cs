using GALLANIX.FileTransfer;
using GALLANIX.Networking.Packets;
using GALLANIX.Networking.Server;
using GALLANIX.Teacher.UI.Interfaces;
using Microsoft.Win32;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace GALLANIX.Teacher.UI.Windows.ControlPanel.Views
{
	/// <summary>
	/// Sends one file to every connected student.
	/// </summary>
	public partial class FileTransferView : UserControl, IViewLifecycle
	{
		string FilePath;

		public FileTransferView()
		{
			InitializeComponent();
		}

		private void SelectFile_Click(object sender, RoutedEventArgs e)
		{
			var dialog = new OpenFileDialog();
			if (dialog.ShowDialog() == true)
				SelectedFile.Text = FilePath = dialog.FileName;
		}

		/// <summary>
		/// Hosts the file for every connected student, then tells them to fetch it.
		/// </summary>
		private void StartTransfer_Click(object sender, RoutedEventArgs e)
		{
			var connections = ConnectionManager.GetEveryone();
			if (FilePath == null || connections.Length == 0)
				return;

			TransferProgress.Value = 0;
			TransferStatus.Text = "";
			var host = new FileTransferHost
			{
				OnTransferUpdate = progress => Dispatcher.Invoke(() => TransferProgress.Value = progress),
				OnTransferFailed = reason => Dispatcher.Invoke(() => TransferStatus.Text = "Transfer failed: " + reason)
			};
			host.Start(FilePath, connections.Select(conn => conn.Address).ToList(), () => Dispatcher.Invoke(() => TransferStatus.Text = "Transfer finished."));
			ConnectionManager.Socket.SendToAll(new CommandPacket(Networking.Client.ClientIP.ToString(), CommandType.ReceiveFile));
		}

		public void OnViewLoaded()
		{
		}

		public void OnViewUnloaded()
		{
		}
	}
}
