using System;

namespace BoardSharedStructures
{
    /// <summary>
    /// A BLOB cached as a local file.
    /// </summary>
    public class BLOBPointer
    {
        /// <summary>
        /// Where the local file that holds the BLOB is found.
        /// </summary>
        public Uri Uri { get; set; }
    }
}
