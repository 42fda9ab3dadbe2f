using System;

namespace BoardSharedStructures
{
    /// <summary>
    /// The stored definition of an entity.
    /// </summary>
    [Serializable]
    public class CoreEntity
    {
        public int CodeWidth { get; set; }

        /// <summary>
        /// The name of the entity as stored.
        /// </summary>
        public string Description { get; set; }

        public DisplayEnum Display { get; set; }

        /// <summary>
        /// The number of members of the entity.
        /// </summary>
        public int ItemNumber { get; set; }
    }
}
