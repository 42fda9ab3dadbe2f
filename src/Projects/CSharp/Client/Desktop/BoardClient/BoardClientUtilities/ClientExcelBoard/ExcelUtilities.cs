/*
 * Stores client objects inside Excel files and renders server layouts into worksheets.
 * Workbook-level values are serialized (as XAML or through SerializationHelper), cut into numbered
 * custom document properties named key-1, key-2 and so on, and joined again on read.
 * Worksheet-level values go whole into one sheet custom property per key. Screens and filters are
 * kept this way, and GetFiltersToUse picks sheet screen filters first, then workbook filters, then
 * an empty set. DisplayResult asks the server for a layout result, runs it through the spread
 * metadata and pastes it into the sheet. The lock helpers then mark cells in a byte bitmap where 1
 * means read-only and 0 means editable.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Markup;
using BoardBaseClasses;
using BoardServerInterface;
using BoardServerInterface.ServerActions;
using BoardSharedStructures;
using BoardUtilities;
using BoardUtilities.Globalization;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using LayoutAnalysis;

using Excel = Microsoft.Office.Interop.Excel;

namespace BoardExcelUtilities
{
    public partial class ExcelUtilities
    {
        #region CULTURE INFO FIX

        /// <summary>
        /// Captured once, when the class is first initialized, from the culture of the thread that
        /// touches it first; later culture changes on other threads do not update it.
        /// </summary>
        private static CultureInfo m_culture = Thread.CurrentThread.CurrentCulture;

        #endregion CULTURE INFO FIX

        public const int FALLBACKCELLSCOUNT = 300000;

        /// <summary>
        /// With cleanAllRef false only one release is done; with true it keeps releasing until the
        /// COM reference count reaches zero. Any exception from the release is swallowed.
        /// </summary>
        public static void ReleaseComObject(object o, bool cleanAllRef = false)
        {

            try
            {
                int res;
                int oldRes = 0;
                // The loop stops as soon as two releases in a row report the same count. Because
                // oldRes starts at 0, a first call that already returns 0 ends it at once.
                do
                {
                    res = Marshal.ReleaseComObject(o);
                    if (res == oldRes)
                    {
                        break;
                    }

                    oldRes = res;
                } while (res != 0 && (cleanAllRef != false));
            }
            catch { }
            finally
            {
                o = null;
            }
        }

        public static void OpenExcelFromPath(string path)
        {
            // Creates the COM class for this class id and casts the instance to the Excel
            // Application interface. The new instance is made visible before the workbook is
            // opened.
            Type oXLType = Type.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046"));
            Microsoft.Office.Interop.Excel.Application oXL = (Microsoft.Office.Interop.Excel.Application)Activator.CreateInstance(oXLType);

            oXL.Visible = true;
            Microsoft.Office.Interop.Excel.Application excelApplication = oXL;
            // Every optional Open argument is passed as Type.Missing, so Excel uses its own
            // defaults for them.
            excelApplication.Workbooks.Open(path,
                Type.Missing,
Type.Missing,
Type.Missing,
Type.Missing,
Type.Missing,
Type.Missing,
Type.Missing,
Type.Missing,
Type.Missing,
Type.Missing,
Type.Missing,
Type.Missing,
Type.Missing,
Type.Missing);
            // Activates the window of the opened workbook so it comes to the front.
            excelApplication.ActiveWindow.Activate();
        }

        /// <summary>
        /// A workbook counts as holding layouts if at least one worksheet carries a "screen" custom
        /// property, which is the key SetWorksheetScreen writes.
        /// </summary>
        public static bool HasWorkbookLayouts(Microsoft.Office.Interop.Excel._Workbook workbook)
        {
            foreach (Worksheet wsh in workbook.Worksheets)
            {
                if (HasWorksheetProperty(@"screen", wsh))
                {
                    return true;
                }
            }
            return false;
        }

        public static ClientFilters GetWorkbookFilters(
    Microsoft.Office.Interop.Excel._Workbook workbook)
        {
            // The value is read back from the chunked workbook properties. A missing property
            // gives null, and a stored object of another type makes the cast throw.
            ClientFilters filters = (ClientFilters)GetWorkbookPropertyXAML(@"workbookSelection", workbook);
            BoardExcelLogger.WriteTraceInfo(@"GetWorkbookFilters", filters);
            return filters;
        }

        public static void SetWorkbookFilters(
Microsoft.Office.Interop.Excel._Workbook workbook,
ClientFilters filters)
        {
            SetWorkbookPropertyXAML(@"workbookSelection", filters, workbook);
            BoardExcelLogger.WriteTraceInfo(@"SetWorkbookFilters", filters);
        }

        public static bool HasWorkbookFilters(Microsoft.Office.Interop.Excel._Workbook workbook)
        {
            return HasWorkbookProperty(@"workbookSelection", workbook);
        }

        public static void SetWorksheetScreen(Microsoft.Office.Interop.Excel.Worksheet worksheet,
            BoardSharedStructures.Screen screen)
        {
            SetWorksheetPropertyXAML(@"screen", screen, worksheet);
            BoardExcelLogger.WriteTraceInfo("SetWorkSheetScreen", screen);
        }

        public static Screen GetWorksheetScreen(Microsoft.Office.Interop.Excel.Worksheet worksheet)
        {
            // The property is read before the null check, but GetWorksheetPropertyXAML already
            // returns null for a null sheet. The check here only guards the logging, which needs
            // the sheet name.
            Screen screen = GetWorksheetPropertyXAML(@"screen", worksheet) as Screen;
            if (worksheet != null)
            {
                if (screen != null)
                {
                    BoardExcelLogger.WriteTraceInfo(string.Format(@"Retrieved screen from sheet {0}", worksheet.Name), screen);
                }
                else
                {
                    BoardExcelLogger.WriteTraceInfo(string.Format(@"failed screen retrieving from {0}", worksheet.Name));
                }
            }
            return screen;
        }

        public static bool HasWorksheetScreen(Microsoft.Office.Interop.Excel.Worksheet worksheet)
        {
            return HasWorksheetProperty(@"screen", worksheet);
        }

        public static bool GetWorksheetSaveUndoMode(Worksheet worksheet)
        {
            // A sheet that has never stored the flag gets false written into it, so the next read
            // finds a value. A stored value of another type makes the bool cast throw.
            object o = GetWorksheetPropertyBinary(@"SaveUndoMode",
                (_Worksheet)worksheet);
            if (o == null)
            {
                SetWorksheetPropertyBinary(@"SaveUndoMode",
                (_Worksheet)worksheet, false);

                return false;
            }
            return (bool)o;
        }

        public static void SetWorksheetSaveUndoMode(Worksheet worksheet, bool value)
        {
            SetWorksheetPropertyBinary(@"SaveUndoMode",
                (_Worksheet)worksheet, value);
        }

        #region WORKBOOK BIG PROPERTY management

        /// <summary>
        /// Matches either a property named exactly key or a chunk named key-N, so a value saved in
        /// one piece or split into numbered pieces both count as present.
        /// </summary>
        public static bool HasWorkbookProperty(string key, Microsoft.Office.Interop.Excel._Workbook workbook)
        {
            if (workbook == null)
            {
                return false;
            }
            foreach (dynamic prop in workbook.CustomDocumentProperties)
            {
                if (prop.Name == key || prop.Name.StartsWith(key + @"-"))
                {
                    return true;
                }
            }
            return false;
        }

        public static void DeleteWorkbookProperty(string key, Microsoft.Office.Interop.Excel._Workbook workbook)
        {
            // The properties are first copied into a list, so deleting them does not change the
            // collection being enumerated. Both the exact key and every key-N chunk are removed.
            foreach (dynamic prop in ((System.Collections.IEnumerable)workbook.CustomDocumentProperties).Cast<object>().ToList())
            {
                if (prop.Name == key || prop.Name.StartsWith(key + @"-"))
                {
                    prop.Delete();
                }
            }
        }

        /// <summary>
        /// Joins every key-N chunk into one XAML string and parses it back into an object. A
        /// property stored under the exact key alone, without a suffix, is not read here.
        /// </summary>
        public static object GetWorkbookPropertyXAML(string key, Microsoft.Office.Interop.Excel._Workbook workbook)
        {
            string stringToTest = string.Empty;
            try
            {
                // Chunks are appended in the order the collection enumerates them, which is
                // expected to match the order SetWorkbookPropertyXAML added them in. An exception
                // while reading ends the loop silently, and whatever was gathered so far is used.
                foreach (dynamic prop in workbook.CustomDocumentProperties)
                {
                    if (prop.Name.StartsWith(key + @"-")) //split string
                    {
                        stringToTest += prop.Value;
                    }
                }
            }
            catch { }
            if (string.IsNullOrEmpty(stringToTest))
            {
                return null; //the property does not exist in the excel file
            }
            return XamlReader.Parse(stringToTest);
        }

        public static void SetWorkbookPropertyXAML(string key, object value,
    Microsoft.Office.Interop.Excel._Workbook workbook)
        {
            // Old chunks are removed first so that a shorter new value leaves no stale trailing
            // chunks. Passing null therefore just clears the property.
            DeleteWorkbookProperty(key, workbook);
            if (value == null)
            {
                return;
            }
            string stringToSplit = XamlWriter.Save(value);
            int i = 1;
            // Splits the XAML into pieces of at most 255 characters named key-1, key-2 and so on.
            // For example, a 600-character string becomes key-1 (255), key-2 (255) and key-3 (90).
            // An empty string adds no property at all.
            while (stringToSplit.Length > 0)
            {
                string tmpString = stringToSplit.Substring(0, Math.Min(255, stringToSplit.Length));
                stringToSplit = stringToSplit.Substring(Math.Min(255, stringToSplit.Length));
                workbook.CustomDocumentProperties.Add(key + @"-" + i++, false, Microsoft.Office.Core.MsoDocProperties.msoPropertyTypeString, tmpString, Type.Missing);
            }
        }

        /// <summary>
        /// Same chunk-joining scheme as GetWorkbookPropertyXAML. Here the joined string is handed
        /// to SerializationHelper with no binder, not to the XAML parser.
        /// </summary>
        public static object GetWorkbookPropertyBinary(string key, Microsoft.Office.Interop.Excel._Workbook workbook)
        {
            string stringToTest = string.Empty;
            try
            {
                foreach (var prop in workbook.CustomDocumentProperties)
                {
                    if (prop.Name.StartsWith(key + @"-")) //split string
                    {
                        stringToTest += prop.Value;
                    }
                }
            }
            catch { }
            if (string.IsNullOrEmpty(stringToTest))
            {
                return null; //the property does not exist in the excel file
            }
            return BoardUtilities.SerializationHelper.DeserializeFromString(stringToTest, null);
        }

        /// <summary>
        /// Mirror of SetWorkbookPropertyXAML: delete, then split the serialized string into
        /// numbered pieces of at most 255 characters. Values written here must be read back with
        /// GetWorkbookPropertyBinary, because the two formats are not interchangeable.
        /// </summary>
        public static void SetWorkbookPropertyBinary(string key, object value, Microsoft.Office.Interop.Excel._Workbook workbook)
        {
            DeleteWorkbookProperty(key, workbook);
            if (value == null)
            {
                return;
            }
            string stringToSplit = BoardUtilities.SerializationHelper.SerializeToString(value, null);
            int i = 1;
            while (stringToSplit.Length > 0)
            {
                string tmpString = stringToSplit.Substring(0, Math.Min(255, stringToSplit.Length));
                stringToSplit = stringToSplit.Substring(Math.Min(255, stringToSplit.Length));
                workbook.CustomDocumentProperties.Add(key + @"-" + i++, false, Microsoft.Office.Core.MsoDocProperties.msoPropertyTypeString, tmpString, Type.Missing);
            }
        }

        #endregion WORKBOOK BIG PROPERTY management

        #region WORKSHEET PROPERTY management

        #region common logic

        /// <summary>
        /// Returns the value of the first sheet custom property whose name equals key exactly, or
        /// null when there is none or the sheet is null. Worksheet values are never split into
        /// chunks.
        /// </summary>
        public static object FindWorksheetProperty(string key, Microsoft.Office.Interop.Excel._Worksheet sheet)
        {
            if (sheet == null)
            {
                return null;
            }
            foreach (dynamic prop in sheet.CustomProperties)
            {
                if (prop.Name == key)
                {
                    return prop.Value;
                }
            }
            return null;
        }

        public static bool HasWorksheetProperty(string key, Microsoft.Office.Interop.Excel._Worksheet sheet)
        {
            if (sheet == null)
            {
                return false;
            }
            foreach (dynamic prop in sheet.CustomProperties)
            {
                if (prop.Name == key)
                {
                    return true;
                }
            }
            return false; //no property with such key
        }

        /// <summary>
        /// Removes every sheet custom property whose name equals key exactly. Unlike the workbook
        /// version, it does not match key-N names.
        /// </summary>
        public static void DeleteWorksheetProperty(string key, Microsoft.Office.Interop.Excel._Worksheet sheet)
        {
            if (sheet == null)
            {
                return;
            }
            foreach (dynamic prop in sheet.CustomProperties)
            {
                if (prop.Name == key)
                {
                    prop.Delete();
                }
            }
        }

        #endregion common logic

        #region XAML-Representable objects

        /// <summary>
        /// The whole XAML text goes into a single sheet custom property. Deleting first keeps one
        /// entry per key, and a null value only clears it.
        /// </summary>
        public static void SetWorksheetPropertyXAML(string key, object value,
    Microsoft.Office.Interop.Excel._Worksheet sheet)
        {
            if (sheet == null)
            {
                return;
            }
            DeleteWorksheetProperty(key, sheet);
            if (value == null)
            {
                return;
            }
            sheet.CustomProperties.Add(key, XamlWriter.Save(value));
        }

        public static object GetWorksheetPropertyXAML(string key, Microsoft.Office.Interop.Excel._Worksheet sheet)
        {
            if (sheet == null)
            {
                return null;
            }
            object o = FindWorksheetProperty(key, sheet);
            if (o != null)
            {

                // The stored value is expected to be the XAML string written by
                // SetWorksheetPropertyXAML, so it is cast to string before parsing.
                return XamlReader.Parse((string)o);
            }

            return null;
        }

        #endregion XAML-Representable objects

        #region Binary serializable objects

        public static object GetWorksheetPropertyBinary(string key, Microsoft.Office.Interop.Excel._Worksheet sheet)
        {
            return GetWorksheetPropertyBinary(key, sheet, null);
        }

        /// <summary>
        /// The binder is passed on to SerializationHelper. The overload without one passes null.
        /// </summary>
        public static object GetWorksheetPropertyBinary(string key, Microsoft.Office.Interop.Excel._Worksheet sheet, SerializationBinder binder)
        {
            if (sheet == null)
            {
                return null;
            }
            object o = FindWorksheetProperty(key, sheet);
            if (o != null)
            {
                return BoardUtilities.SerializationHelper.DeserializeFromString((string)o, binder);
            }

            return null;
        }

        public static void SetWorksheetPropertyBinary(string key, Microsoft.Office.Interop.Excel._Worksheet sheet, Object value)
        {
            SetWorksheetPropertyBinary(key, sheet, value, null);
        }

        public static void SetWorksheetPropertyBinary(string key, Microsoft.Office.Interop.Excel._Worksheet sheet, Object value, SerializationBinder binder)
        {
            if (sheet == null)
            {
                return;
            }
            // Any failure while deleting, serializing or adding shows a message telling the user
            // the workbook is corrupted, and the exception is then rethrown to the caller.
            try
            {
                DeleteWorksheetProperty(key, sheet);
                if (value == null)
                {
                    return;
                }
                var valueToSet = BoardUtilities.SerializationHelper.SerializeToString(value, binder);
                sheet.CustomProperties.Add(key, valueToSet);
            }
            catch (Exception ex)
            {
                MessageBox.Show("An error occurred during this operation: the workbook is corrupted. Please, exit Excel without saving the workbook");
                throw ex;
            }
        }

        #endregion Binary serializable objects

        #endregion WORKSHEET PROPERTY management

        /// <summary>
        /// Reports whether Excel is in cell edit mode by trying a Goto to the active cell in R1C1
        /// form. For example, row 5 and column 3 give "R5C3". Any exception from Goto is taken to
        /// mean the sheet is being edited. No active workbook, or one without worksheets, counts as
        /// not editing.
        /// </summary>
        public static bool CurrentSheetIsInEditing(Microsoft.Office.Interop.Excel.Application app)
        {
            if (app.ActiveWorkbook == null)
            {
                return false;
            }
            if (app.ActiveWorkbook.Worksheets == null)
            {
                return false;
            }
            if (app.ActiveWorkbook.Worksheets.Count == 0)
            {
                return false;
            }
            try
            {
                app.Goto(@"R" + app.ActiveCell.Row + @"C" + app.ActiveCell.Column);
            }
            catch (Exception ex)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Fills readonlyBitmap column by column from the layout blocks. Label columns are only
        /// left-aligned. Blocks that are closed to changes, and logic blocks when the layout
        /// forbids logic changes, become read-only. Otherwise the column is editable, except for
        /// single cells flagged in LockedCells.
        /// </summary>
        static void LockLayoutCells(
ExcelSpreadMetaData sheetSpreadMetadata,
Microsoft.Office.Interop.Excel.Range dataViewRange,
byte[,] readonlyBitmap,
Worksheet ws,
Workbook wb,
Dictionary<Guid, LayoutBlockParams> analysis)
        {
            // The loop iterates over a cloned column list, and each column's 1-based position is
            // taken from its index in that copy plus one.
            List<SpreadColDescription> metadataCopy = Cloner.Clone(sheetSpreadMetadata.Cols);
            if (analysis == null)
            {
                // When the caller passes no analysis, it is computed here, which may call the
                // server through GetLayoutAnalysis.
                analysis = GetLayoutAnalysis(sheetSpreadMetadata, ws, wb);
            }
            int rowsCount = sheetSpreadMetadata.Rows.Count;
            int lockedCellsRows = sheetSpreadMetadata.LockedCells == null ? 0 : sheetSpreadMetadata.LockedCells.GetLength(0);
            var time1 = DateTime.Now.Ticks;
            // Column ranges start at row 2 of the data view and end at its last row, read once
            // into xlRowsCount.
            const int FIRST_DATA_ROW = 2;
            int xlRowsCount = dataViewRange.Rows.Count; // optimisation
            foreach (var col in metadataCopy)
            {
                int lockedCellCol = metadataCopy.IndexOf(col) + 1;
                int xlColPosition = metadataCopy.IndexOf(col) + 1;
                dynamic currentCol = dataViewRange.Worksheet.Range[dataViewRange.Cells[FIRST_DATA_ROW, lockedCellCol],
        dataViewRange.Cells[xlRowsCount, xlColPosition]];

                if (col is LabelSpreadColDescription)
                {
                    currentCol.HorizontalAlignment = Excel.Constants.xlLeft;
                    continue;
                }
                Block block = sheetSpreadMetadata.Layout.Layout.CoreLayout.Blocks[col.BlockID];
                if (!block.AllowChanges)
                {
                    SetReadOnly(readonlyBitmap, new IntPoint(FIRST_DATA_ROW, lockedCellCol), new IntPoint(xlRowsCount, xlColPosition));
                    continue;
                }

                // A block flagged as logic by the analysis stays read-only unless the core layout
                // allows logic changes. The indexer expects every column's block ID to be a key in
                // analysis.
                if (analysis[block.ID] != null && analysis[block.ID].Logic == true && !sheetSpreadMetadata.Layout.Layout.CoreLayout.AllowLogicChanges)
                {
                    SetReadOnly(readonlyBitmap, new IntPoint(FIRST_DATA_ROW, lockedCellCol), new IntPoint(xlRowsCount, xlColPosition));
                    continue;
                }
                // With per-cell lock data, the whole column is first opened, and then single cells
                // are closed again. Total and grand-total columns keep the open state here and are
                // locked only as a side effect of cells in other columns.
                if (sheetSpreadMetadata.LockedCells != null)
                {
                    SetReadWrite(readonlyBitmap, new IntPoint(FIRST_DATA_ROW, lockedCellCol), new IntPoint(xlRowsCount, xlColPosition));
                    if (!(col is TotalSpreadColDescription) && !(col is GrandTotalSpreadColDescription))
                    {
                        for (int rowIdx = 0; rowIdx < rowsCount; rowIdx++)
                        {
                            // LockedCells is indexed one row and one column past the spread
                            // indices, and the lockedCellsRows bound check skips rows beyond its
                            // height. For example, spread row 0 of the first column reads
                            // LockedCells[1, 1].
                            if (lockedCellsRows > (rowIdx + 1) && sheetSpreadMetadata.LockedCells[rowIdx + 1, metadataCopy.IndexOf(col) + 1] == 1)
                            {
                                var lockedCell = dataViewRange.Worksheet.Range[dataViewRange.Cells[rowIdx + 1, col.SpreadCol],
                                    dataViewRange.Cells[rowIdx + 1, col.SpreadCol]];
                                SetReadOnly(readonlyBitmap, new IntPoint(rowIdx + 1, col.SpreadCol), new IntPoint(rowIdx + 1, col.SpreadCol));
                                lockedCell.Font.Color = XlRgbColor.rgbGray;

                                // A locked value cell also locks and greys every total and
                                // grand-total cell in the same row, since those totals include the
                                // locked value.
                                var totalCols = sheetSpreadMetadata.Cols.Where(c => c is TotalSpreadColDescription || c is GrandTotalSpreadColDescription);

                                foreach (SpreadColDescription totalCol in totalCols)
                                {
                                    dynamic currentTotalRange = dataViewRange.Worksheet.Range[dataViewRange.Cells[rowIdx + 1, totalCol.SpreadCol],
            dataViewRange.Cells[rowIdx + 1, totalCol.SpreadCol]];
                                    SetReadOnly(readonlyBitmap, new IntPoint(rowIdx + 1, totalCol.SpreadCol), new IntPoint(rowIdx + 1, totalCol.SpreadCol));
                                    currentTotalRange.Font.Color = XlRgbColor.rgbGray;
                                }
                            }
                            else
                            {
                                SetReadWrite(readonlyBitmap, new IntPoint(rowIdx + 1, col.SpreadCol), new IntPoint(rowIdx + 1, col.SpreadCol));
                            }
                        }
                    }
                    continue;
                }
                // Reached only when there is no LockedCells data. The column is opened under the
                // same block and logic rules checked above.
                if (block.AllowChanges)
                {
                    if (analysis[block.ID] == null || analysis[block.ID].Logic != true || sheetSpreadMetadata.Layout.Layout.CoreLayout.AllowLogicChanges)
                    {
                        SetReadWrite(readonlyBitmap, new IntPoint(FIRST_DATA_ROW, lockedCellCol), new IntPoint(xlRowsCount, xlColPosition));
                        continue;
                    }
                }
                SetReadOnly(readonlyBitmap, new IntPoint(FIRST_DATA_ROW, lockedCellCol), new IntPoint(xlRowsCount, xlColPosition));
                continue;
            }

            var time2 = DateTime.Now.Ticks;
            var timeSecondStart = new TimeSpan(time2 - time1).TotalSeconds;
        }

        /// <summary>
        /// The filters come from the sheet screen or workbook. If they have no active count
        /// selection yet, one is fetched from the server first, and it is written back into the
        /// filters object before the analysis runs.
        /// </summary>
        private static Dictionary<Guid, LayoutBlockParams> GetLayoutAnalysis(ExcelSpreadMetaData sheetSpreadMetadata, Worksheet ws, Workbook wb)
        {
            var filters = GetFiltersToUse(wb, ws);
            if (filters.ActiveCountSelection == null || filters.ActiveCountSelection.Count == 0)
            {
                SelectResponse sr = BoardServerInterface.BoardServerInterface.ExecuteSelection(filters, sheetSpreadMetadata.Layout.Layout.CoreLayout.DatabaseName, null);
                filters.ActiveCountSelection = sr.ClientFilters.ActiveCountSelection;
            }
            return LayoutAnalysis.LayoutAnalysis.GetLayoutAnalysisAll(
                    BoardContext.Current.GetDataDictionary(sheetSpreadMetadata.Layout.Layout.CoreLayout.DatabaseName), sheetSpreadMetadata.Layout.Layout.CoreLayout, filters, new List<int>());
        }

        /// <summary>
        /// Start and end rows are 1-based and shifted down by one, while columns are used as given
        /// and include both ends. For example, start (2,3) and end (4,3) set bitmap rows 1 to 3 of
        /// column 3. A null bitmap is ignored.
        /// </summary>
        private static void SetReadOnly(byte[,] readonlyBitmap, IntPoint start, IntPoint end)
        {
            if (readonlyBitmap != null)
            {
                for (int i = start.Row-1; i < end.Row; i++)
                {
                    for (int j = start.Col; j <= end.Col; j++)
                    {
                        readonlyBitmap[i, j] = 1;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same coordinate rules as SetReadOnly but writes 0, making the cells editable.
        /// </summary>
        private static void SetReadWrite(byte[,] readonlyBitmap, IntPoint start, IntPoint end)
        {
            if (readonlyBitmap != null)
            {
                for (int i = start.Row-1; i < end.Row; i++)
                {
                    for (int j = start.Col; j <= end.Col; j++)
                    {
                        readonlyBitmap[i, j] = 0;
                    }
                }
            }
        }

        /// <summary>
        /// For each spread row i that opens a deeper drill level, the row just above it is locked.
        /// That is a drill row following a value row, or a drill row whose DrillLevel is higher
        /// than the previous drill row. Because SetReadOnly subtracts one from the row, IntPoint(i,
        /// 0) marks bitmap row i-1, the parent.
        /// </summary>
        public static void LockWorkSheetParentDrillRow(BoardSharedStructures.ExcelLayoutContext currentLayout)
        {
            ExcelSpreadMetaData spread = currentLayout.SpreadMetaData;
            for (int i = 0; i < spread.Rows.Count; i++)
            {
                if (spread.Rows[i] is DrillSpreadRowDescription && spread.Rows[i - 1] is ValueSpreadRowDescription
                    || (spread.Rows[i] is DrillSpreadRowDescription && spread.Rows[i - 1] is DrillSpreadRowDescription && ((DrillSpreadRowDescription)spread.Rows[i]).DrillLevel > ((DrillSpreadRowDescription)spread.Rows[i - 1]).DrillLevel))
                {
                    dynamic locked_row = currentLayout.Worksheet().Range[currentLayout.Worksheet().Cells[i + currentLayout.NamedRange.Start.Row - 1, currentLayout.NamedRange.Start.Col], currentLayout.Worksheet().Cells[i + currentLayout.NamedRange.Start.Row - 1, spread.Values.GetLength(1) + currentLayout.NamedRange.Start.Col - 2]];

                    // Locks every value column of the parent row. For example, rows [Value, Drill
                    // level 1] give i = 1 and lock bitmap row 0 across the full width of Values.
                    SetReadOnly(currentLayout.LockedCells, new IntPoint(i, 0), new IntPoint(i, spread.Values.GetLength(1) - 1));

                    // If the spread has a label column, its cell in the parent row is opened again
                    // at index + 1, the same one-column offset LockLayoutCells uses.
                    int index = spread.Cols.FindIndex(cl => cl is LabelSpreadColDescription);
                    if (index >= 0)
                    {
                        dynamic row_label = currentLayout.Worksheet().Cells[i + currentLayout.NamedRange.Start.Row - 1, currentLayout.NamedRange.Start.Col + index];
                        SetReadWrite(currentLayout.LockedCells, new IntPoint(i, index + 1), new IntPoint(i, index + 1));
                    }
                }
            }
        }

        /// <summary>
        /// The sheet screen's filters win only when they exist, are initialized and are not empty.
        /// Otherwise the workbook filters are used, and failing both a new ClientFilters.
        /// </summary>
        static public ClientFilters GetFiltersToUse(Microsoft.Office.Interop.Excel._Workbook book, Microsoft.Office.Interop.Excel.Worksheet worksheet)
        {
            if (HasWorksheetScreen(worksheet))
            {
                Screen screen = GetWorksheetScreen(worksheet);
                if (screen != null && screen.Filters != null && screen.Filters.IsInitialized && !screen.Filters.IsEmpty)
                {
                    return screen.Filters;
                }
            }
            if (HasWorkbookFilters(book))
            {
                return GetWorkbookFilters(book);
            }
            else
            {
                return new ClientFilters();
            }
        }

        /// <summary>
        /// Each shorter overload passes null for the arguments it lacks, so the full overload falls
        /// back to the current screen, the filters from GetFiltersToUse and a fresh server query.
        /// </summary>
        public static void DisplayResult(
    BoardSharedStructures.ExcelLayoutContext currentLayout,
    bool areTotalsValid,
            Microsoft.Office.Interop.Excel._Workbook workbook)
        {
            DisplayResult(currentLayout, areTotalsValid, null, workbook);
        }

        public static void DisplayResult(
BoardSharedStructures.ExcelLayoutContext currentLayout,
bool areTotalsValid,
    LayoutResponse response,
    Microsoft.Office.Interop.Excel._Workbook workbook)
        {
            DisplayResult(currentLayout, areTotalsValid, response, null, workbook);
        }

        public static void DisplayResult(
BoardSharedStructures.ExcelLayoutContext currentLayout,
bool areTotalsValid,
LayoutResponse response,
 ClientFilters clientFilters,
 Microsoft.Office.Interop.Excel._Workbook workbook)
        {
            DisplayResult(currentLayout, areTotalsValid, response, clientFilters, workbook, null);
        }

        /// <param name="screen">If a layout is dropped in an excel sheet without opening of a screen this parameter is null</param>
        public static void DisplayResult(
BoardSharedStructures.ExcelLayoutContext currentLayout,
bool areTotalsValid,
LayoutResponse response ,
 ClientFilters clientFilters,
 Microsoft.Office.Interop.Excel._Workbook workbook,
Screen screen)
        {
            // The screen's Guid is sent to the server as the action source, so a null screen
            // argument falls back to the context's current screen.
            if (screen == null)
            {
                screen = BoardContext.Current.CurrentScreen;
            }
            // The field is set to true regardless of areTotalsValid, and the argument itself is
            // only passed on to PasteDataToWorkSheet.
            currentLayout.AreTotalsValid = true;
            LayoutResponse result = null;
            if (response == null)
            {
                result = new LayoutResponse();
            }
            else
            {
                // A supplied response is cloned, and ExecuteLayout below works on the clone rather
                // than on the caller's response.
                result = Cloner.Clone(response);
            }
            try
            {
                if (response == null)
                {
                    // In pivot mode down totals are switched off. With more than one column-axis
                    // entry, every block is also made read-only before the server call.
                    if (currentLayout.PivotTableMode)
                    {
                        currentLayout.SpreadMetaData.Layout.Layout.CoreLayout.DownTotal = false;
                        if (currentLayout.SpreadMetaData.Layout.Layout.CoreLayout.ByColIdx.Count > 1)
                        {
                            foreach (var block in currentLayout.SpreadMetaData.Layout.Layout.CoreLayout.Blocks)
                            {
                                block.Value.AllowChanges = false;
                            }
                        }
                        result = BoardServerInterface.BoardServerInterface.ExecuteLayoutToPivotTable(currentLayout.SpreadMetaData.Layout.Layout.CoreLayout, currentLayout.DatabaseName, clientFilters == null ? GetFiltersToUse(currentLayout.Worksheet().Application.ActiveWorkbook, currentLayout.Worksheet()) : clientFilters,
                            new ActionSource(ContextType.Screen, screen.Guid), @"Excel", null, screen.Guid);
                    }
                    else
                    {
                        result = BoardServerInterface.BoardServerInterface.ExecuteLayoutToSpread(currentLayout.SpreadMetaData.Layout.Layout.CoreLayout, Guid.Empty, currentLayout.DatabaseName, clientFilters == null ? GetFiltersToUse(currentLayout.Worksheet().Application.ActiveWorkbook, currentLayout.Worksheet()) : clientFilters,
                           new ActionSource(ContextType.Screen, screen.Guid), @"Excel", null, screen.Guid);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception in the block above, including a server failure, clears the layout
                // range and writes the localized error text into its top-left cell, and nothing is
                // pasted.
                ClearWorkSheetCells(currentLayout.Range(), currentLayout.FormatOptions != FormatOptions.None);

                currentLayout.Worksheet().Cells[currentLayout.NamedRange.Start.Row, currentLayout.NamedRange.Start.Col].Value2 = Localize.Me(ex.Message);
                return;
            }

            if (result == null)
            {
                return;
            }

            // Changed cells and row drill groups from the previous render are cleared so they do
            // not carry over into the new result.
            currentLayout.SpreadMetaData.ClearChangedCells();
            currentLayout.SpreadMetaData.ClearRowDrillGroups();
            try
            {
                currentLayout.SpreadMetaData.ExecuteLayout(new BoardUtilities.Globalization.WinLocalizer(), result,
                       currentLayout.SpreadMetaData.Layout.Layout.CoreLayout, true, true, true,
                        currentLayout.PivotTableMode, currentLayout.UseExcelFormulas,
                        currentLayout.NamedRange.Start.Row,
                        currentLayout.NamedRange.Start.Col);
            }
            catch (BoardSharedStructures.BoardClientException ex)
            {
                BoardMessageBox.Show(ex.Message, false);
            }

            currentLayout.SpreadMetaData.ValuesFormatterToExcel(currentLayout.PivotTableMode);
            currentLayout.SpreadMetaData.FormatLabelCells(currentLayout.PivotTableMode);
            currentLayout.SpreadMetaData.CreateWorkSheetRowSymbols();

            // Rows are expanded on paste only for horizontally aligned layouts.
            bool expandRows = (currentLayout.SpreadMetaData.Layout.Layout.CoreLayout.Align == AlignDirection.Horizontal);
            PasteDataToWorkSheet(currentLayout, false, areTotalsValid, currentLayout.WrapTextColunms, currentLayout.WrapHeaders, workbook, expandRows);
        }

        /// <summary>
        /// Editing counts as enabled as soon as a single block allows changes, and a layout missing
        /// its context, metadata or layout object counts as not editable.
        /// </summary>
        public static bool IsEditingEnabled(BoardSharedStructures.ExcelLayoutContext layout)
        {

            if (layout != null && layout.SpreadMetaData != null && layout.SpreadMetaData.Layout != null)
            {
                foreach (var block in layout.SpreadMetaData.Layout.Layout.CoreLayout.Blocks)
                {
                    if (block.Value.AllowChanges)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Compares the label column as it is now in the sheet with the values last rendered, and
        /// returns false on the first real difference. A spread without a label column always
        /// passes.
        /// </summary>
        static public bool DataValidationWorkSheet(BoardSharedStructures.ExcelLayoutContext currentLayout)
        {
            object unsavedRange = currentLayout.ExcelValues();

            int labelCol = currentLayout.SpreadMetaData.Cols.FindIndex(cl => cl is LabelSpreadColDescription);
            if (labelCol == -1)
            {
                return true;
            }

            // In pivot mode the label column is found from the gap between the Values width and
            // the described column count. Otherwise it is the found index plus one.
            if (currentLayout.PivotTableMode)
            {
                labelCol = currentLayout.SpreadMetaData.Values.GetLength(1) - currentLayout.SpreadMetaData.Cols.Count;
            }
            else
            {
                labelCol++;
            }

            for (int i = 0; i <= currentLayout.SpreadMetaData.Values.GetUpperBound(0); i++)
            {
                // The Excel value array is 1-based, so spread row i sits at array row i + 1. An
                // empty sheet cell is compared as an empty string.
                object unsaved = ((object[,])unsavedRange)[i + 1, labelCol];
                if (unsaved == null)
                {
                    unsaved = "";
                }

                // Values that differ only in surrounding spaces are accepted. The last check also
                // accepts a sheet value that equals the stored one once an apostrophe is put in
                // front. For example, a sheet cell holding A1 matches a stored 'A1.
                if (!unsaved.Equals(currentLayout.SpreadMetaData.Values[i, labelCol]) &&
                unsaved != null
                   && currentLayout.SpreadMetaData.Values[i, labelCol] != null &&
                   unsaved.ToString().Trim() != currentLayout.SpreadMetaData.Values[i, labelCol].ToString().Trim())
                {
                    StringBuilder res = new StringBuilder(@"'");
                    res.Append(unsaved.ToString());
                    if (!res.ToString().Equals(currentLayout.SpreadMetaData.Values[i, labelCol].ToString()))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Hashes the serialized cell values with SHA-1 and returns the digest as dash-separated
        /// hex pairs, such as "3F-A2-…". Any failure in serializing or hashing returns an empty
        /// string instead.
        /// </summary>
        static public string GetFileHash(object[,] excelValues)
        {
            try
            {
                using (HashAlgorithm algorithm = new SHA1Managed())
                {
                    byte[] buffer = SerializationHelper.SerializeToBytes(excelValues, false);
                    byte[] hash = algorithm.ComputeHash(buffer);
                    return BitConverter.ToString(hash);
                }
            }
            catch
            {
            }
            return String.Empty;
        }

        /// <summary>
        /// Makes scr the current screen. A capsule is created first if none exists, and the screen
        /// is added to the capsule's opened screens only when the context does not already know its
        /// Guid. A null screen leaves the context unchanged.
        /// </summary>
        public static void InitBoardContext(Screen scr)
        {
            if (scr == null)
            {
                BoardUtilities.BoardExcelLogger.WriteTraceInfo(@"InitBoardContext skipped: scr == null");
                return;
            }
            if (BoardContext.Current.CurrentCapsule == null)
            {
                BoardContext.Current.CurrentCapsule = new Capsule();
            }
            if (!BoardContext.Current.DoesTheScreenExist(scr.Guid))
            {
                BoardContext.Current.CurrentCapsule.AddScreenToOpenedScreens(scr);
            }
            BoardContext.Current.CurrentScreen = scr;
            BoardUtilities.BoardExcelLogger.WriteTraceInfo(@"InitBoardBontext completed");
        }
    }
}
