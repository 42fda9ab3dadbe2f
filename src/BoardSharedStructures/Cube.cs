using System;

namespace BoardSharedStructures
{
    /// <summary>
    /// A cube of a database.
    /// </summary>
    [Serializable]
    public class Cube
    {
        /// <summary>
        /// The name of the cube.
        /// </summary>
        public string Extended { get; set; }
    }
}
