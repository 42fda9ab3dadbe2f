using System;

namespace BoardSharedStructures
{
    /// <summary>
    /// A drill-down on an entity, optionally into another layout.
    /// </summary>
    [Serializable]
    public class ContinueDrillDownAction
    {
        public int Entity { get; set; }
        public Layout OptionalLayout { get; set; }
    }
}
