namespace BoardUtilities.Globalization
{
    /// <summary>
    /// Translates the texts of the library through the localizer that the client program sets.
    /// </summary>
    public static class Localize
    {
        private static IBoardLocalizer _localizer;

        /// <summary>
        /// The localizer of the client program; until it sets one, a WinLocalizer, by which texts are shown as they are written.
        /// </summary>
        public static IBoardLocalizer Localizer
        {
            get { return _localizer ?? new WinLocalizer(); }
            set { _localizer = value; }
        }

        public static string Me(string text)
        {
            return _localizer == null ? text : _localizer.BoardLocalize(text);
        }

        /// <summary>
        /// Translates a text of the capsule (a caption, a title) unless the capsule is being designed.
        /// </summary>
        public static string CapsuleWithCheckDesignMode(string text)
        {
            return _localizer == null || BoardBaseClasses.BoardContext.Current.IsDesignMode ? text : _localizer.LocalizeCapsule(text);
        }
    }

    public interface IBoardLocalizer
    {
        string BoardLocalize(string text);
        string LocalizeCapsule(string text);
    }
}
