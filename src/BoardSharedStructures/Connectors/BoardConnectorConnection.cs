using System;

namespace BoardSharedStructures
{
    /// <summary>
    /// The connection of a Board connector to its source.
    /// </summary>
    [Serializable]
    public class BoardConnectorConnection
    {
    }
}
