// Stand-in for Infragistics' Infragistics.Windows.DataPresenter: XamDataGrid, CellValuePresenter and AddNewRecordLocation.
using System.Windows.Controls;

namespace Infragistics.Windows.DataPresenter
{
    /// <summary>
    /// Where the add-new row of a data grid is shown.
    /// </summary>
    public enum AddNewRecordLocation
    {
        OnTop,
        OnTopFixed,
        OnBottom,
        OnBottomFixed
    }

    /// <summary>
    /// The data grid; the library tests for it, prints it and keeps its screen in Tag.
    /// </summary>
    public class XamDataGrid : Control
    {
    }

    /// <summary>
    /// A column of the grid.
    /// </summary>
    public class Field
    {
        public int Index { get; set; }
    }

    /// <summary>
    /// A row of the grid.
    /// </summary>
    public class Record
    {
        public int Index { get; set; }
    }

    /// <summary>
    /// The element that shows the value of one cell: the cell of Field in Record.
    /// </summary>
    public class CellValuePresenter : ContentControl
    {
        public Field Field { get; set; }

        public Record Record { get; set; }
    }
}
