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

        /// <summary>
        /// An error, as raised by the client or by the server, as a client error with the message of its innermost cause;
        /// a message given goes before it.
        /// </summary>
        public static BoardClientException PackServerException(Exception exception, string message)
        {
            if (exception is BoardClientException && message == null)
            {
                return (BoardClientException)exception;
            }

            while (exception.InnerException != null)
            {
                exception = exception.InnerException;
            }

            return new BoardClientException(message == null ? exception.Message : message + " " + exception.Message);
        }
    }
}
