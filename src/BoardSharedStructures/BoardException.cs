using System;

namespace BoardSharedStructures
{
    /// <summary>
    /// An error of Board, raised to be shown to the user as the kind says.
    /// </summary>
    [Serializable]
    public class BoardException : Exception
    {
        public BoardException(string message, ExceptionTypeEnum exceptionType)
            : base(message)
        {
            ExceptionType = exceptionType;
        }

        public ExceptionTypeEnum ExceptionType { get; private set; }
    }

    /// <summary>
    /// A screen name already taken in the capsule.
    /// </summary>
    [Serializable]
    public class DuplicateScreenException : BoardException
    {
        public DuplicateScreenException(string message, ExceptionTypeEnum exceptionType)
            : base(message, exceptionType)
        {
        }
    }

    public enum ExceptionTypeEnum
    {
        Error,
        ErrorMessage = Error,
        ExclamationException,
        Client
    }
}
