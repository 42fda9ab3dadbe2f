using System;

namespace BoardSharedStructures
{
    /// <summary>
    /// An error of the client shown to the user.
    /// </summary>
    [Serializable]
    public class BoardClientException : BoardException
    {
        public BoardClientException(string message)
            : this(message, ExceptionTypeEnum.Error)
        {
        }

        public BoardClientException(string message, ExceptionTypeEnum exceptionType)
            : base(message, exceptionType)
        {
        }
    }
}
