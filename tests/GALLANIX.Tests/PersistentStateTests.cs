using System;
using GALLANIX.Teacher.UI;
using GALLANIX.Teacher.UI.Models;
using Xunit;

namespace GALLANIX.Tests
{
    public class PersistentStateTests
    {
        [Fact]
        public void SavedStateLoadsBackAndOnlyTitledSessionsAreKept()
        {
            // LoadState brings back whatever an earlier run saved, so the lists are cleared to
            // start from a known state.
            PersistentState.LoadState();
            PersistentState.Sessions.Clear();
            PersistentState.Installations.Clear();

            // A session without a title is not kept when it ends.
            PersistentState.EndSession();
            Assert.Empty(PersistentState.Sessions);

            var start = new DateTime(2026, 3, 2, 8, 30, 0);
            PersistentState.CurrentSession.Title = "Maths";
            PersistentState.CurrentSession.Start = start;
            PersistentState.EndSession();
            PersistentState.Installations.Add(new Installation("127.0.0.1"));
            PersistentState.Language = "fr-FR";
            PersistentState.SaveState();

            PersistentState.LoadState();
            var session = Assert.Single(PersistentState.Sessions);
            Assert.Equal(("Maths", start), (session.Title, session.Start));
            Assert.Equal("127.0.0.1", Assert.Single(PersistentState.Installations).Address);
            Assert.Equal("fr-FR", PersistentState.Language);
            // After EndSession, the current session is a new one with no title, and loading does
            // not bring the ended one back as current.
            Assert.Null(PersistentState.CurrentSession.Title);
        }
    }
}
