using System;

namespace BoardSharedStructures
{
    /// <summary>
    /// The adapter through which the client reaches the source of a Board connector.
    /// </summary>
    [Serializable]
    public class BoardConnectorAdapter
    {
    }
}
