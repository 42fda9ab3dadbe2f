using System;

namespace BoardSharedStructures
{
    /// <summary>
    /// The layout of an Excel sheet.
    /// </summary>
    [Serializable]
    public class ExcelLayout : Layout
    {
        /// <summary>
        /// The name of the row formatter of the last entity by row; null for none.
        /// </summary>
        public string RowFormatter { get; set; }
    }
}
