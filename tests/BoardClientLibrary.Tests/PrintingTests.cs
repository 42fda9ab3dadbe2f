/*
 * Checks two printing helpers: the private static quoting of mailer arguments, reached by
 * reflection, and how a print job picks its orientation from its settings or its screen.
 */
using System.Reflection;
using BoardSharedStructures;
using Xunit;

namespace BoardClientLibrary.Tests
{
    public class PrintingTests
    {
        [Theory]
        [InlineData(null, "\"\"")]
        [InlineData("smtp.board.com", "\"smtp.board.com\"")]
        [InlineData("Sales Report", "\"Sales Report\"")]
        [InlineData("say \"hi\"", "\"say \\\"hi\\\"\"")]
        [InlineData(@"C:\Out\", @"""C:\Out\\""")]
        [InlineData(@"a\""b", @"""a\\\""b""")]
        public void TheMailerArgumentsAreQuotedSoThatTheyReadBackAsGiven(string value, string quoted)
        {
            // Found by name because it is private. In the cases a backslash is doubled only before
            // a quote: C:\Out\ ends in two backslashes before the closing quote, and null gives an
            // empty quoted pair.
            MethodInfo quote = typeof(PrintManagerBase).GetMethod("QuoteArgument", BindingFlags.NonPublic | BindingFlags.Static);
            Assert.Equal(quoted, quote.Invoke(null, new object[] { value }));
        }

        [Theory]
        [InlineData(null, false, false)]
        [InlineData(null, true, true)]
        [InlineData(true, false, true)]
        [InlineData(false, true, false)]
        public void APrintJobIsLandscapeAsItsSettingsSayOtherwiseAsTheScreenSays(bool? settingsLandscape, bool screenLandscape, bool landscape)
        {
            var settings = new BoardPrintJobSettings { Landscape = settingsLandscape };
            // A non-null Landscape setting wins either way; only null falls back to the screen's
            // IsLandscapeDocument.
            Assert.Equal(landscape, BoardPrintJobSettings.IsLandscapeOriented(new Screen { IsLandscapeDocument = screenLandscape }, settings));
        }
    }
}
