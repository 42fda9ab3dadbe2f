namespace BoardUtilities.Globalization
{
    /// <summary>
    /// The localizer of the desktop client: texts go through Localize.
    /// </summary>
    public class WinLocalizer : IBoardLocalizer
    {
        public string BoardLocalize(string text)
        {
            return Localize.Me(text);
        }

        public string LocalizeCapsule(string text)
        {
            return Localize.CapsuleWithCheckDesignMode(text);
        }
    }
}
