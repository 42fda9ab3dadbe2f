using System;
using System.Collections.Generic;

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

        /// <summary>
        /// The cells of the values on which data entry is barred; null when the server does not tell.
        /// </summary>
        public List<CellInfo> CellsInfo { get; set; }
    }
}
