using System;

namespace BoardSharedStructures
{
    /// <summary>
    /// A cell of a layout result, 0-based in its values, and whether data entry is barred on it.
    /// </summary>
    [Serializable]
    public class CellInfo
    {
        public int Row { get; set; }
        public int Column { get; set; }
        public bool IsLocked { get; set; }
    }
}
