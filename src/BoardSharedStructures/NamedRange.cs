using System;

namespace BoardSharedStructures
{
    /// <summary>
    /// The cells that a layout takes in an Excel sheet: the sheet's name, the top-left cell and the size in rows and columns.
    /// </summary>
    [Serializable]
    public class NamedRange
    {
        public string WorksheetName { get; set; }

        public IntPoint Start { get; set; }

        public IntPoint Size { get; set; }
    }
}
