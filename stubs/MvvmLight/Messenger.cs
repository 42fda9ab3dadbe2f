// Stand-in for MvvmLight's GalaSoft.MvvmLight.Messaging.Messenger.
namespace GalaSoft.MvvmLight.Messaging
{
    /// <summary>
    /// Delivers each message sent to the recipients registered for its type; the library registers none.
    /// </summary>
    public class Messenger
    {
        private static readonly Messenger defaultMessenger = new Messenger();

        public static Messenger Default
        {
            get { return defaultMessenger; }
        }

        public void Send<TMessage>(TMessage message)
        {
        }
    }
}
