using System;

namespace BoardSharedStructures
{
    /// <summary>
    /// A file (BLOB) held in a cell of a cube, by the cube and the cell's coordinates, and when it was last changed.
    /// </summary>
    [Serializable]
    public class BLOBType
    {
        public string CubeName { get; set; }

        /// <summary>
        /// The coordinates of the cell, as the server writes them.
        /// </summary>
        public string Key { get; set; }

        public DateTime LastModified { get; set; }

        /// <summary>
        /// The text that names this version of the file in the cache of a database.
        /// </summary>
        public string GetStringForHash(string dbName)
        {
            return dbName + "|" + CubeName + "|" + Key + "|" + LastModified.Ticks;
        }
    }
}
