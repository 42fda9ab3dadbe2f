using System;

namespace BoardSharedStructures
{
    /// <summary>
    /// The result of a layout: its values, with a description of each row and column.
    /// </summary>
    [Serializable]
    public class LayoutResponse
    {
        public object[,] Values { get; set; }
        public SpreadColAttribute[] SpreadColAttributes { get; set; }
        public SpreadRowAttribute[] SpreadRowAttributes { get; set; }
    }
}
