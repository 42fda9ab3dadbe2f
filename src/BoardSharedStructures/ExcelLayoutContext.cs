using System;
using Microsoft.Office.Interop.Excel;

namespace BoardSharedStructures
{
    /// <summary>
    /// A layout in an Excel sheet: its sheet, the cells it takes, its run and how it is written into the cells.
    /// </summary>
    [Serializable]
    public class ExcelLayoutContext
    {
        [NonSerialized]
        private Worksheet _sheet;

        /// <summary>
        /// The sheet that holds the layout (ExcelLayoutContextExtensions.Worksheet()).
        /// </summary>
        public Worksheet Sheet
        {
            get { return _sheet; }
            set { _sheet = value; }
        }

        public ExcelSpreadMetaData SpreadMetaData { get; set; }
        public NamedRange NamedRange { get; set; }

        /// <summary>
        /// The read-only cells of the layout, 1 for read-only, in the shape of its values.
        /// </summary>
        public byte[,] LockedCells
        {
            get { return SpreadMetaData.LockedCells; }
            set { SpreadMetaData.LockedCells = value; }
        }

        /// <summary>
        /// False while data entry has changed values that the totals do not add up yet.
        /// </summary>
        public bool AreTotalsValid { get; set; }

        public bool PivotTableMode { get; set; }
        public string DatabaseName { get; set; }
        public FormatOptions FormatOptions { get; set; }
        public bool UseExcelFormulas { get; set; }
        public bool WrapTextColunms { get; set; }
        public bool WrapHeaders { get; set; }

        /// <summary>
        /// True when data entry leaves the colours of the cells it changes as they are.
        /// </summary>
        public bool DisableFormatting { get; set; }
    }
}
