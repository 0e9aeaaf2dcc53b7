using System.Collections.ObjectModel;
using System.Linq;

namespace GALLANIX.Teacher.UI.Models
{
	public class ConnectionModelCollection : ObservableCollection<ConnectionPresenterModel>
	{
		/// <summary>
		/// Returns null when nothing matches; SingleOrDefault throws if two models match.
		/// </summary>
		public ConnectionPresenterModel GetByConnection(Connection connection)
			=> this.Where(conn => conn.Connection == connection).SingleOrDefault();

		public ConnectionPresenterModel GetByAddress(string address)
			=> this.Where(conn => conn.Connection.Address == address).SingleOrDefault();
	}
}
