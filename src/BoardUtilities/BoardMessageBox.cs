using System.Windows;
using BoardUtilities.Globalization;

namespace BoardUtilities
{
    /// <summary>
    /// The message box of Board: the text and caption are localized.
    /// </summary>
    public static class BoardMessageBox
    {
        public static void Show(string text)
        {
            MessageBox.Show(Localize.Me(text));
        }

        public static MessageBoxResult Show(string text, string caption, MessageBoxButton button, MessageBoxImage image)
        {
            return MessageBox.Show(Localize.Me(text), Localize.Me(caption), button, image);
        }

        /// <summary>
        /// Shows the text, localized only when asked (a text already localized by the caller is not localized again).
        /// </summary>
        public static void Show(string text, bool localize)
        {
            MessageBox.Show(localize ? Localize.Me(text) : text);
        }

        public static MessageBoxResult Show(string text, string caption, MessageBoxButton button, MessageBoxImage image, bool localize)
        {
            return localize ? Show(text, caption, button, image) : MessageBox.Show(text, Localize.Me(caption), button, image);
        }
    }
}
