using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace GALLANIX.Teacher.UI.Models
{
	public class ConnectionPresenterModel : INotifyPropertyChanged
	{
		public Connection Connection { get; set; }
		public string ComputerName { get; set; }
		private ImageSource _screenshot;
		public ImageSource Screenshot
		{
			get { return _screenshot; }
			set { _screenshot = value; OnPropertyChanged("Screenshot"); }
		}

		private string _newMessageCount = "0";

		public string NewMessageCount
		{
			// "0" displays as empty so no count shows. "3" displays as "3".
			get { return _newMessageCount == "0" ? "" : _newMessageCount; }
			// Visibility depends on the count, so both notifications are raised.
			set { _newMessageCount = value; OnPropertyChanged("NewMessageCount"); OnPropertyChanged("NewMessageIconVisibility"); }
		}

		public Visibility NewMessageIconVisibility
		{
			// _newMessageCount must stay an integer string, or int.Parse throws.
			get { return int.Parse(_newMessageCount) > 0 ? Visibility.Visible : Visibility.Collapsed; }
		}

		public ConnectionPresenterModel(Connection connection)
		{
			this.Connection = connection;
			// Requires ComputerDetails; formatted as "user (machine)".
			ComputerName = Connection.ComputerDetails.UserName + " (" + Connection.ComputerDetails.MachineName + ")";
		}
		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string name)
		{
			// A local copy keeps the delegate from changing between the null check and the call.
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(name));
			}
		}
	}
}
