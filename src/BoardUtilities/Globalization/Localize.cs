namespace BoardUtilities.Globalization
{
    /// <summary>
    /// Translates the texts of the library through the localizer that the client program sets.
    /// </summary>
    public static class Localize
    {
        /// <summary>
        /// The localizer of the client program; without one, texts are shown as they are written.
        /// </summary>
        public static IBoardLocalizer Localizer { get; set; }

        public static string Me(string text)
        {
            return Localizer == null ? text : Localizer.BoardLocalize(text);
        }

        /// <summary>
        /// Translates a text of the capsule (a caption, a title) unless the capsule is being designed.
        /// </summary>
        public static string CapsuleWithCheckDesignMode(string text)
        {
            return Localizer == null || BoardBaseClasses.BoardContext.Current.IsDesignMode ? text : Localizer.LocalizeCapsule(text);
        }
    }

    public interface IBoardLocalizer
    {
        string BoardLocalize(string text);
        string LocalizeCapsule(string text);
    }
}
