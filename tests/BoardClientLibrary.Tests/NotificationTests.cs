/*
 * Tests that a notification localizes its message through Localize.Localizer unless told not to,
 * defaults to the Information type, and picks an icon file name for each message kind.
 */
using BoardUtilities.Globalization;
using Xunit;

namespace BoardClientLibrary.Tests
{
    public class NotificationTests
    {
        private class Upper : IBoardLocalizer
        {
            public string BoardLocalize(string text) { return text.ToUpperInvariant(); }
            public string LocalizeCapsule(string text) { return text; }
        }

        [Fact]
        public void TheMessageIsLocalizedUnlessAskedNot()
        {
            // The Upper localizer makes localization visible as upper case; the finally block
            // clears the shared Localizer so other tests don't see it.
            Localize.Localizer = new Upper();
            try
            {
                Assert.Equal("SAVED", new Notification("Saved").Message);
                Assert.Equal("Saved", new Notification("Saved", false).Message);
                Assert.Equal(BoardMessageBoxImageEnum.Information, new Notification("Saved").NotificationType);
            }
            finally
            {
                Localize.Localizer = null;
            }
        }

        /// <summary>
        /// None and Information share the Info icon.
        /// </summary>
        [Theory]
        [InlineData(BoardMessageBoxImageEnum.None, "Info")]
        [InlineData(BoardMessageBoxImageEnum.Information, "Info")]
        [InlineData(BoardMessageBoxImageEnum.Error, "NoAccess")]
        [InlineData(BoardMessageBoxImageEnum.Question, "Help")]
        [InlineData(BoardMessageBoxImageEnum.Warning, "Remember")]
        public void EachKindHasItsIcon(BoardMessageBoxImageEnum kind, string icon)
        {
            Assert.Equal(icon, new Notification("x", kind).GetImageFileName());
        }
    }
}
