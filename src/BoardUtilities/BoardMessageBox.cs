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
    }
}
