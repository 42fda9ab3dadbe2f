using System.Windows.Input;

namespace BoardUtilities
{
    /// <summary>
    /// Shows the wait cursor over the whole client while a long operation runs.
    /// </summary>
    public static class MouseManager
    {
        public static void SetWait()
        {
            Mouse.OverrideCursor = Cursors.Wait;
        }

        /// <summary>
        /// Gives back to each control its own cursor.
        /// </summary>
        public static void SetToNull()
        {
            Mouse.OverrideCursor = null;
        }
    }
}
