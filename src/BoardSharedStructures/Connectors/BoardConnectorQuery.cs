using System;

namespace BoardSharedStructures
{
    /// <summary>
    /// A query that a Board connector runs on its source.
    /// </summary>
    [Serializable]
    public class BoardConnectorQuery
    {
        public string Name { get; set; }

        /// <summary>
        /// The connection the query runs on.
        /// </summary>
        public BoardConnectorConnection Connection { get; set; }
    }
}
