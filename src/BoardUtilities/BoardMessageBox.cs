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
        /// Shows a text; showTrace adds the stack trace of the caller.
        /// </summary>
        public static void Show(string text, bool showTrace)
        {
            Show(showTrace ? text + System.Environment.NewLine + System.Environment.StackTrace : text);
        }

        public static MessageBoxResult Show(string text, string caption, MessageBoxButton button, MessageBoxImage image, bool showTrace)
        {
            return Show(showTrace ? text + System.Environment.NewLine + System.Environment.StackTrace : text, caption, button, image);
        }
    }
}
