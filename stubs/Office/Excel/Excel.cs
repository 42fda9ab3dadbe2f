// Stands in for the Microsoft Excel interop assembly (Microsoft.Office.Interop.Excel): the interfaces and
// enums that the library calls and that its own declarations (src/Microsoft.Office.Interop.Excel)
// lack, with only the members it calls. ExcelApplication implements them in memory; `new Excel.Application()` gives one.
using System.Collections;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// Creating this interface builds the in-memory ExcelApplication, whereas the interop
    /// assembly's coclass starts Excel through COM.
    /// </summary>
    [ComImport]
    [Guid("000208D5-0000-0000-C000-000000000046")]
    [CoClass(typeof(OfficeStandIns.ExcelApplication))]
    public interface Application
    {
        bool Visible { get; set; }

        bool DisplayAlerts { get; set; }

        bool UserControl { get; set; }

        bool ScreenUpdating { get; set; }

        int Hwnd { get; }

        Workbooks Workbooks { get; }

        Workbook ActiveWorkbook { get; }

        Sheets Sheets { get; }

        Sheets Worksheets { get; }

        Range ActiveCell { get; }

        Window ActiveWindow { get; }

        COMAddIns COMAddIns { get; }

        void Goto([Optional] object Reference);

        void Quit();
    }

    public interface Window
    {
        void Activate();
    }

    public interface Workbooks
    {
        Workbook Add([Optional] object Template);

        Workbook Open(string Filename, [Optional] object UpdateLinks, [Optional] object ReadOnly, [Optional] object Format,
            [Optional] object Password, [Optional] object WriteResPassword, [Optional] object IgnoreReadOnlyRecommended,
            [Optional] object Origin, [Optional] object Delimiter, [Optional] object Editable, [Optional] object Notify,
            [Optional] object Converter, [Optional] object AddToMru, [Optional] object Local, [Optional] object CorruptLoad);

        void Close();
    }

    public interface _Workbook
    {
        Application Application { get; }

        Sheets Worksheets { get; }

        Sheets Sheets { get; }

        /// <summary>The workbook's document properties, reached late-bound: items with Name, Value, Delete(); Add(name, link, type, value, source).</summary>
        dynamic CustomDocumentProperties { get; }

        void SaveAs([Optional] object Filename, [Optional] object FileFormat, [Optional] object Password,
            [Optional] object WriteResPassword, [Optional] object ReadOnlyRecommended, [Optional] object CreateBackup,
            [Optional] XlSaveAsAccessMode AccessMode, [Optional] object ConflictResolution,
            [Optional] object AddToMru, [Optional] object TextCodepage, [Optional] object TextVisualLayout, [Optional] object Local);

        void Save();

        void Close([Optional] object SaveChanges, [Optional] object Filename, [Optional] object RouteWorkbook);

        /// <summary>
        /// Takes none of the optional arguments of Excel's PrintOutEx (pages, copies, preview,
        /// printer), so only the default print can be asked for.
        /// </summary>
        void PrintOutEx();
    }

    public interface Workbook : _Workbook
    {
    }

    public interface Sheets : IEnumerable
    {
        int Count { get; }

        /// <summary>The sheet at a 1-based position or with a name.</summary>
        dynamic this[object Index] { get; }

        dynamic Add([Optional] object Before, [Optional] object After, [Optional] object Count, [Optional] object Type);
    }

    public interface _Worksheet
    {
        Application Application { get; }

        string Name { get; set; }

        CustomProperties CustomProperties { get; }

        Names Names { get; }

        Range Cells { get; }

        /// <summary>The cells from the first to the last that hold a value.</summary>
        Range UsedRange { get; }

        /// <summary>The sheet's cells; Range[cell1, cell2] gives the range between two cells.</summary>
        Range Range { get; }

        void Activate();

        void Delete();
    }

    public interface Worksheet : _Worksheet
    {
    }

    public interface Range
    {
        Worksheet Worksheet { get; }

        int Row { get; }

        int Column { get; }

        /// <summary>Cells for the range itself, rows for Rows, columns for Columns.</summary>
        int Count { get; }

        Range Rows { get; }

        Range Columns { get; }

        Range Cells { get; }

        /// <summary>Range[cell1, cell2] gives the range between two cells.</summary>
        Range Range { get; }

        Range EntireColumn { get; }

        /// <summary>A cell by its 1-based row and column in the range; Range[cell1, cell2] the range between two cells.</summary>
        dynamic this[object RowIndex, object ColumnIndex] { get; set; }

        /// <summary>The value of one cell, or an object[,] with lower bounds 1 over the range; a date as DateTime.</summary>
        object Value { get; }

        /// <summary>As Value, but a date as its serial number.</summary>
        object Value2 { get; set; }

        Font Font { get; }

        Interior Interior { get; }

        object HorizontalAlignment { get; set; }

        object Locked { get; set; }

        object WrapText { get; set; }

        object Delete([Optional] object Shift);

        object AutoFit();
    }

    public interface CustomProperty
    {
        string Name { get; set; }

        object Value { get; set; }

        void Delete();
    }

    public enum XlSheetType
    {
        xlWorksheet = -4167
    }

    public enum XlFileFormat
    {
        xlWorkbookNormal = -4143,
        xlOpenXMLWorkbook = 51,
        xlExcel8 = 56
    }

    public enum XlSaveAsAccessMode
    {
        xlNoChange = 1
    }

    public enum XlDeleteShiftDirection
    {
        xlShiftToLeft = -4159
    }

    public enum XlRgbColor
    {
        rgbGray = 8421504
    }

    public enum Constants
    {
        xlLeft = -4131
    }
}
