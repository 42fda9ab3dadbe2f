using System.Windows;

namespace BoardSharedStructures
{
    /// <summary>
    /// Shows messages to the user; the client program registers it in ServiceLocator.MessageBoxService.
    /// </summary>
    public interface IMessageBoxService
    {
        void Show(string text);
        MessageBoxResult Show(string text, string caption, MessageBoxButton button, MessageBoxImage image);
        MessageBoxResult Show(string text, string caption, MessageBoxButton button, MessageBoxImage image, bool localize);
    }

    public static partial class ServiceLocator
    {
        public static IMessageBoxService MessageBoxService { get; set; }
    }
}
