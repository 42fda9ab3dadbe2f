using System;

namespace BoardSharedStructures
{
    /// <summary>
    /// The answer of the server to a request that changes a database.
    /// </summary>
    [Serializable]
    public class ServerResponse
    {
    }
}
