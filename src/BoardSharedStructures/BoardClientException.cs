using System;

namespace BoardSharedStructures
{
    /// <summary>
    /// An error of the client shown to the user.
    /// </summary>
    [Serializable]
    public class BoardClientException : Exception
    {
        public BoardClientException(string message)
            : base(message)
        {
        }
    }
}
