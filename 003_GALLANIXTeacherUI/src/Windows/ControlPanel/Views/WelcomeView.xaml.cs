using GALLANIX.Core.Languages;
using GALLANIX.Teacher.UI.Interfaces;
using GALLANIX.Teacher.UI.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GALLANIX.Teacher.UI.Windows.ControlPanel.Views
{
	/// <summary>
	/// Interaction logic for WelcomeView.xaml
	/// </summary>
	public partial class WelcomeView : UserControl, IViewLifecycle
	{
		private ObservableCollection<SessionPresenterModel> _sessions;

		public WelcomeView()
		{
			InitializeComponent();
		}

		public void OnViewLoaded()
		{
			// The list is rebuilt from PersistentState.Sessions on every load, so sessions removed
			// elsewhere vanish the next time the view is shown.
			_sessions = new ObservableCollection<SessionPresenterModel>(PersistentState.Sessions.Select(sess => ToModel(sess)));
			SessionList.ItemsSource = _sessions;
		}

		private SessionPresenterModel ToModel(Session sess)
		{
			var model = new SessionPresenterModel
			{
				Title = sess.Title,
				Details = GenDetails(sess.Start),
				SessionObj = sess
			};

			return model;
		}

		private string GenDetails(DateTime start)
		{
			var dif = DateTime.Now - start;
			if (dif.Days != 0)
			{
				return Intl.BuildLocale(Locale.TIME_AGO_DAYS, new string[] { dif.Days.ToString(), start.DayOfWeek.ToString() });
			}
			else if (dif.Hours != 0)
			{
				return Intl.BuildLocale(Locale.TIME_AGO_HOURS, new string[] { dif.Hours.ToString() });
			}
			else if (dif.Minutes != 0)
			{
				return Intl.BuildLocale(Locale.TIME_AGO_MINUTES, new string[] { dif.Minutes.ToString() });
			}
			else
			{
				return Intl.BuildLocale(Locale.TIME_AGO_SECONDS, new string[] { dif.Seconds.ToString() });
			}
		}

		public void OnViewUnloaded()
		{
		}

		public void ListViewItem_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			var cont = (sender as ListViewItem);
			if (cont != null && cont.IsSelected)
			{
				// The resumed session leaves the stored list but stays in _sessions until the next
				// OnViewLoaded.
				var smod = (SessionPresenterModel)SessionList.SelectedItem;
				PersistentState.SelectedSession = smod.SessionObj;
				PersistentState.CurrentSession.Title = PersistentState.SelectedSession.Title;
				PersistentState.Sessions.Remove(PersistentState.SelectedSession);
				WindowManager.ControlPanel.SetCurrentView(ControlPanelView.Home);
			}
		}

		private void TextBlock_MouseDown(object sender, MouseButtonEventArgs e)
		{
			var tb = (sender as TextBlock);
			if (tb != null)
			{
				// Tag is bound to the row's own SessionPresenterModel, so the view and the store
				// drop the same session.
				var smod = (SessionPresenterModel)tb.Tag;
				_sessions.Remove(smod);
				PersistentState.Sessions.Remove(smod.SessionObj);
			}
		}

		private void SessionBtn_Click(object sender, RoutedEventArgs e)
		{
			// A null SelectedSession marks a new session; the double-click handler sets it to
			// resume one.
			PersistentState.SelectedSession = null;
			WindowManager.ControlPanel.SetCurrentView(ControlPanelView.Home);
		}
	}
}
