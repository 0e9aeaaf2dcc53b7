using System.IO;
using GALLANIX.Core;
using GALLANIX.Core.Languages;
using Xunit;

namespace GALLANIX.Tests
{
    public class CoreTests
    {
        [Fact]
        public void BuildLocaleFillsMarkersInOrderAndKeepsMarkersInsideArguments()
        {
            // The "%v" inside the first argument is left alone, so only the template's markers are
            // filled, left to right.
            Assert.Equal("1%v of 5", Intl.BuildLocale("%v of %v", new[] { "1%v", "5" }));
        }

        [Fact]
        public void LogWritesTheFormattedLineToTheLogFile()
        {
            Logger.Log(LogLevel.Warning, "%v went to %v", new[] { "a%v", "b" });

            string log = File.ReadAllText(Logger.LogPath);
            Assert.Contains("[WARNING] [", log);
            Assert.Contains("] a%v went to b", log);
        }

        [Fact]
        public void LocaleReadsTheEmbeddedEnglishText()
        {
            Assert.Equal("Testing %v", Locale.NETWORK_SCAN_TEST_IP);
        }
    }
}
