using System;
using BoardUtilities;

namespace BoardSharedStructures
{
    public static class ExceptionManagement
    {
        /// <summary>
        /// Reports an error to the user.
        /// </summary>
        public static void ManageError(Exception exception)
        {
            BoardMessageBox.Show(exception.Message);
        }
    }
}
