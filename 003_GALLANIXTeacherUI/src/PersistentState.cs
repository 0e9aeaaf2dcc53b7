using GALLANIX.Teacher.UI.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;

namespace GALLANIX.Teacher.UI
{
	/// <summary>
	/// What the app keeps between runs, in a file beside the executable.
	/// </summary>
	public static class PersistentState
	{
		[Serializable]
		class State
		{
			public List<Session> Sessions;
			public List<Installation> Installations;
			public string Language;
		}

		static readonly string StatePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "State.xml");
		static readonly DataContractSerializer Serializer = new DataContractSerializer(typeof(State));

		public static Session CurrentSession { get; private set; } = new Session();
		public static Session SelectedSession { get; set; }
		public static List<Session> Sessions { get; private set; } = new List<Session>();
		public static List<Installation> Installations { get; private set; } = new List<Installation>();
		public static string Language { get; set; } = "Default";

		public static void LoadState()
		{
			var state = new State { Sessions = new List<Session>(), Installations = new List<Installation>(), Language = "Default" };
			if (File.Exists(StatePath))
				using (var stream = File.OpenRead(StatePath))
					state = (State)Serializer.ReadObject(stream);

			Sessions = state.Sessions;
			Installations = state.Installations;
			Language = state.Language;
			CurrentSession = new Session();
		}

		public static void SaveState()
		{
			using (var stream = File.Create(StatePath))
				Serializer.WriteObject(stream, new State { Sessions = Sessions, Installations = Installations, Language = Language });
		}

		/// <summary>
		/// Records the current session; one without a title is not kept.
		/// </summary>
		public static void EndSession()
		{
			if (!string.IsNullOrWhiteSpace(CurrentSession.Title))
				Sessions.Add(CurrentSession);
		}
	}
}
