using System.Threading;
using System.Windows.Input;
using System.Windows.Threading;

namespace BoardUtilities
{
    /// <summary>
    /// Shows the wait cursor over the client while work is done; off a thread of the user interface it does nothing.
    /// </summary>
    public static class MouseManager
    {
        public static void SetWait()
        {
            if (Dispatcher.FromThread(Thread.CurrentThread) != null)
            {
                SetOverrideCursor(true);
            }
        }

        public static void SetToNull()
        {
            if (Dispatcher.FromThread(Thread.CurrentThread) != null)
            {
                SetOverrideCursor(false);
            }
        }

        private static void SetOverrideCursor(bool wait)
        {
            Mouse.OverrideCursor = wait ? Cursors.Wait : null;
        }
    }
}
