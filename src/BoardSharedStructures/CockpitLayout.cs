using System;

namespace BoardSharedStructures
{
    /// <summary>
    /// The layout of a cockpit.
    /// </summary>
    [Serializable]
    public class CockpitLayout : Layout
    {
        /// <summary>
        /// The block the cockpit shows.
        /// </summary>
        public Block CockpitCube { get; set; }
    }
}
