using System;
using System.Collections.Generic;
using System.Linq;
using BoardUtilities.Globalization;

namespace BoardSharedStructures
{
    /// <summary>
    /// A layout run into an Excel sheet: its values as they go into the cells, with a first column of row symbols
    /// that is not pasted (Values[r, c + 1] is the cell of Rows[r] and Cols[c]), its locked cells (1 for read-only, in
    /// the shape of Values) and its drill-downs, each kept by the 1-based row it was drilled from.
    /// </summary>
    [Serializable]
    public class ExcelSpreadMetaData
    {
        /// <summary>
        /// The first two rows of a result are headings; RowDescription makes them label rows.
        /// </summary>
        public const int HeadingRows = 2;
        /// <summary>
        /// Appended to the labels of a row drilled from; RemoveSpreadRowDrillDown cuts a label at
        /// its first occurrence.
        /// </summary>
        private const string DrillBy = " [Drill by: ";

        private List<SpreadRowDescription> _rows = new List<SpreadRowDescription>();
        private List<SpreadColDescription> _cols = new List<SpreadColDescription>();
        /// <summary>
        /// A key k is the 1-based row drilled from: the parent is Values[k - 1] and the drill's
        /// rows start at Values[k].
        /// </summary>
        private SortedDictionary<int, object[,]> _rowDrillGroups = new SortedDictionary<int, object[,]>();
        private List<IntPoint> _changedCells = new List<IntPoint>();
        /// <summary>
        /// Null while Excel formulas are off; WriteTotalFormulas then writes nothing.
        /// </summary>
        private IntPoint _formulasStart;

        public GuidLayout Layout { get; set; }

        public List<SpreadRowDescription> Rows
        {
            get { return _rows; }
            set { _rows = value; }
        }

        public List<SpreadColDescription> Cols
        {
            get { return _cols; }
            set { _cols = value; }
        }

        public object[,] Values { get; set; }

        public byte[,] LockedCells { get; set; }

        /// <summary>
        /// The database of the layout.
        /// </summary>
        public string Database
        {
            // Layout must be set before this is read.
            get { return Layout.Layout.CoreLayout.DatabaseName; }
        }

        /// <summary>
        /// The values of each drill-down (headings and total left out) by the 1-based row drilled from.
        /// </summary>
        public SortedDictionary<int, object[,]> RowDrillGroups
        {
            get { return _rowDrillGroups; }
            set { _rowDrillGroups = value; }
        }

        /// <summary>
        /// Takes the result of the layout into Values. pivotTable: true builds the descriptions of the rows and columns
        /// and the locked cells anew (a first run); false keeps those of the sheet, with its drill-downs, and refreshes
        /// only the values. dynamic: the rows follow the result (always so in Excel). With useExcelFormulas the total
        /// rows sum the layout's rows above them in Excel formulas on the cells that start at startRow, startCol, also
        /// once drill-downs are put in or taken away.
        /// </summary>
        public void ExecuteLayout(IBoardLocalizer localizer, LayoutResponse response, CoreLayout layout, bool pivotTable, bool dynamic,
            bool pivotTableMode, bool useExcelFormulas, int startRow, int startCol)
        {
            if (response == null || response.Values == null)
            {
                // Thrown before anything is changed, so Values, Rows and Cols keep the previous
                // run.
                throw new BoardClientException(Localize.Me("The layout gave no result."));
            }
            // Replaced even when pivotTable is false; the drill-down rows are then missing from
            // Values until they are put back.
            Values = FormatArrayValues(localizer, response, layout);
            if (pivotTable)
            {
                Rows = response.SpreadRowAttributes.Select((r, i) => RowDescription(r, i, layout)).ToList();
                Cols = response.SpreadColAttributes.Select((c, i) => ColDescription(c, i, layout)).ToList();
                // One less on each side, because LockedCellsOf adds one back to match the shape of
                // Values.
                LockedCells = LockedCellsOf(response, Values.GetLength(0) - 1, Values.GetLength(1) - 1);
            }
            // Reset on every run, so a run without formulas drops the start that an earlier run
            // set.
            _formulasStart = useExcelFormulas ? new IntPoint(startRow, startCol) : null;
            WriteTotalFormulas();
        }

        /// <summary>
        /// The form of ExecuteLayout that the sheet and the export call, with a third flag that this model does not read.
        /// </summary>
        public void ExecuteLayout(IBoardLocalizer localizer, LayoutResponse response, CoreLayout layout, bool pivotTable, bool dynamic,
            bool option, bool pivotTableMode, bool useExcelFormulas, int startRow, int startCol)
        {
            // option is not passed on.
            ExecuteLayout(localizer, response, layout, pivotTable, dynamic, pivotTableMode, useExcelFormulas, startRow, startCol);
        }

        public void ClearChangedCells()
        {
            _changedCells.Clear();
        }

        public void ClearRowDrillGroups()
        {
            RowDrillGroups.Clear();
        }

        /// <summary>
        /// Empty values become empty cells' text; numbers are written as Double, as Excel keeps them.
        /// </summary>
        public void ValuesFormatterToExcel(bool pivotTableMode)
        {
            for (int r = 0; r < Values.GetLength(0); r++)
            {
                for (int c = 0; c < Values.GetLength(1); c++)
                {
                    object value = Values[r, c];
                    TypeCode typeCode = Convert.GetTypeCode(value);
                    // TypeCode SByte to Decimal covers every numeric type but not Char or Boolean,
                    // so an int 5 becomes 5.0 and a char stays as it is.
                    Values[r, c] = value == null ? string.Empty : typeCode >= TypeCode.SByte && typeCode <= TypeCode.Decimal ? Convert.ToDouble(value) : value;
                }
            }
        }

        /// <summary>
        /// A label that Excel would read as a number (a year, a code) is written as text, behind an apostrophe.
        /// </summary>
        public void FormatLabelCells(bool pivotTableMode)
        {
            double number;
            foreach (int c in GetLabelColumn(false))
            {
                for (int r = 0; r < Values.GetLength(0); r++)
                {
                    // double.TryParse uses the current culture. "0123" becomes "'0123" and keeps
                    // its leading zero; "'0123" does not parse, so a second call adds no second
                    // apostrophe.
                    if (Values[r, c] is string && double.TryParse((string)Values[r, c], out number))
                    {
                        Values[r, c] = "'" + Values[r, c];
                    }
                }
            }
        }

        /// <summary>
        /// The row symbols: "-" on a row drilled from, "+" on a row that can be drilled, nothing on the others.
        /// </summary>
        public void CreateWorkSheetRowSymbols()
        {
            for (int r = 0; r < Rows.Count; r++)
            {
                // && binds before ||: a layout row can be drilled when the layout has any drill
                // action, a drill row only when there is an action for its level.
                bool drillable = Rows[r] is ValueSpreadRowDescription && Layout.Layout.DrillDownActions.Count > 0
                    || Rows[r] is DrillSpreadRowDescription && Layout.Layout.DrillDownActions.ContainsKey(((DrillSpreadRowDescription)Rows[r]).DrillLevel);
                // "-" is checked first, so a row drilled from shows "-" even when it could be
                // drilled again.
                Values[r, 0] = IsRowParentOfDrillRegion(r) ? "-" : drillable ? "+" : string.Empty;
            }
        }

        /// <summary>
        /// The members that a drill-down from the 1-based row is filtered by: the pages of the row's layout and
        /// the row's member of each of its entities by row.
        /// </summary>
        public List<LayoutEntityByPage> CreateListDrillDownFrom(int row)
        {
            var description = Rows[row - 1];
            // The row's own drill layout, when it has one, gives the pages and entities by row.
            var layout = description is DrillSpreadRowDescription ? ((DrillSpreadRowDescription)description).GuidLayout.Layout : Layout.Layout;
            var result = layout.CoreLayout.EntitiesByPage.Select(p => new LayoutEntityByPage { EntityIdx = p.EntityIdx, CurrentElementIdx = p.CurrentElementIdx }).ToList();
            // Entities and members are paired by position, up to the shorter of the two lists.
            for (int i = 0; i < layout.CoreLayout.ByRowIdx.Count && i < description.ElementsIdx.Count; i++)
            {
                result.Add(new LayoutEntityByPage { EntityIdx = layout.CoreLayout.ByRowIdx[i], CurrentElementIdx = description.ElementsIdx[i] });
            }
            return result;
        }

        /// <summary>
        /// Puts the rows of a drill-down under the 1-based row drilled from, indented one level more, and marks the row's labels.
        /// </summary>
        public void InsertSpreadRowDrillDownLayout(int row, LayoutResponse response, Layout layout, string drillByEntity)
        {
            // Drops the heading rows; the symbol column stays, so the columns line up with Values.
            object[,] values = ArrayRemoveRow(FormatArrayValues(new WinLocalizer(), response, layout.CoreLayout), 0, HeadingRows - 1);
            var attributes = response.SpreadRowAttributes.Skip(HeadingRows).ToList();
            // With DownTotal the result ends in a total row, which the drill-down leaves out.
            if (layout.CoreLayout.DownTotal)
            {
                values = ArrayRemoveLastRow(values);
                attributes.RemoveAt(attributes.Count - 1);
            }
            // Drilling from a level-1 drill row indents by 2 * (1 + 1) = 4 spaces.
            values = ArrayLabelInsertIndentation(values, 1, row - 1);
            int level = DrillLevelOf(row - 1) + 1;
            // Its ID is the row drilled from; ShiftDrillGroups moves it when rows above it change.
            var guidLayout = new GuidLayout(layout, row);
            Rows.InsertRange(row, attributes.Select((a, i) => new DrillSpreadRowDescription
            {
                DrillLevel = level, GuidLayout = guidLayout, OriginalPosition = i + HeadingRows,
                EntityOrdinalPosition = layout.CoreLayout.ByRowIdx.Count - 1, ElementsIdx = a.ElementsIdx
            }));
            // The groups after the row move down by the rows inserted: 3 rows drilled at row 5
            // move a group at key 8 to 11.
            ShiftDrillGroups(row, values.GetLength(0));
            RowDrillGroups.Add(row, values);
            // Inserted after Values[row - 1], so the first drill row lands at index row, as the
            // group's key says.
            Values = ArrayInsertRow(Values, values, row - 1);
            foreach (int c in GetLabelColumn(false))
            {
                Values[row - 1, c] = Values[row - 1, c] + DrillBy + drillByEntity + "]";
            }
            // Rows have moved, so the total formulas are written again.
            WriteTotalFormulas();
        }

        /// <summary>
        /// Takes away the drill-down from the 1-based row, with the drill-downs inside it, and the row's mark.
        /// </summary>
        public void RemoveSpreadRowDrillDown(int row)
        {
            // Counts the nested drill-downs' rows too, so they go with it.
            int count = DrillRowsCount(row);
            foreach (int key in RowDrillGroups.Keys.Where(k => k >= row && k <= row + count).ToList())
            {
                RowDrillGroups.Remove(key);
            }
            // Runs before Rows.RemoveRange, while DrillRowsCount and the drill rows still match
            // the keys.
            ShiftDrillGroups(row, -count);
            Rows.RemoveRange(row, count);
            Values = ArrayRemoveRow(Values, row, row + count - 1);
            foreach (int c in GetLabelColumn(false))
            {
                string label = Convert.ToString(Values[row - 1, c]);
                if (label.Contains(DrillBy))
                {
                    Values[row - 1, c] = label.Substring(0, label.IndexOf(DrillBy));
                }
            }
            WriteTotalFormulas();
        }

        /// <summary>
        /// Puts the locks of a drill-down under the 1-based row drilled from; cells holds them by the rows and columns of
        /// the drill's result.
        /// </summary>
        public void InsertLockedCells(int row, byte[,] cells)
        {
            // RowDrillGroups must already hold the row, so this follows
            // InsertSpreadRowDrillDownLayout.
            int count = RowDrillGroups[row].GetLength(0);
            byte[,] locked = new byte[count, LockedCells.GetLength(1)];
            for (int r = 0; r < count; r++)
            {
                // Column 0, the symbols, stays unlocked; column c takes the drill's column c - 1.
                for (int c = 1; c < LockedCells.GetLength(1) && c <= cells.GetLength(1); c++)
                {
                    // The drill's rows start after its headings; rows beyond cells are unlocked.
                    locked[r, c] = r + HeadingRows < cells.GetLength(0) ? cells[r + HeadingRows, c - 1] : (byte)0;
                }
            }
            LockedCells = ArrayInsertRow(LockedCells, locked, row - 1);
        }

        /// <summary>
        /// Puts unlocked cells under the 1-based row drilled from, for each row of its drill-down.
        /// </summary>
        public void InsertEmptyLockedCells(int row, int rowsUpperBound, int colsUpperBound)
        {
            // The count comes from the drill group, so this follows
            // InsertSpreadRowDrillDownLayout.
            LockedCells = ArrayInsertRow(LockedCells, new byte[RowDrillGroups[row].GetLength(0), LockedCells.GetLength(1)], row - 1);
        }

        /// <summary>
        /// Takes away the locks of the drill-down from the 1-based row.
        /// </summary>
        public void RemoveLockedCells(int row)
        {
            // Must run before RemoveSpreadRowDrillDown: once the drill rows are gone from Rows,
            // DrillRowsCount gives 0 and nothing is removed.
            LockedCells = ArrayRemoveRow(LockedCells, row, row + DrillRowsCount(row) - 1);
        }

        public bool ExistDrillRegion()
        {
            return Rows.Any(r => r is DrillSpreadRowDescription);
        }

        /// <summary>
        /// True when a drill-down hangs from the row (0-based, as in Values).
        /// </summary>
        public bool IsRowParentOfDrillRegion(int row)
        {
            // The 0-based row r is the key r + 1.
            return RowDrillGroups.ContainsKey(row + 1);
        }

        /// <summary>
        /// The label columns: their columns in Values, or with useVisiblePositions their 0-based columns in the sheet's cells.
        /// </summary>
        public IEnumerable<int> GetLabelColumn(bool useVisiblePositions)
        {
            // Values has the symbol column first, so a label column i of the sheet is i + 1 in
            // Values.
            return Cols.Select((c, i) => new { c, i }).Where(x => x.c is LabelSpreadColDescription).Select(x => useVisiblePositions ? x.i : x.i + 1).ToList();
        }

        /// <summary>
        /// The name of the entity drilled by from the row (0-based, as in Values).
        /// </summary>
        public string GetDrillByEntityNameFromParentRow(int row, Func<string, int, Entity> getEntityNameFunc)
        {
            // Reads the row just below, the first row of the drill-down, so the row must have one.
            var drill = (DrillSpreadRowDescription)Rows[row + 1];
            return getEntityNameFunc(Database, drill.GuidLayout.Layout.CoreLayout.ByRowIdx.Last()).Description;
        }

        /// <summary>
        /// The values of a layout's result as they go into the cells: a first column for the row symbols, then the result's;
        /// the totals' labels localized.
        /// </summary>
        public object[,] FormatArrayValues(IBoardLocalizer localizer, LayoutResponse response, CoreLayout layout)
        {
            object[,] values = new object[response.Values.GetLength(0), response.Values.GetLength(1) + 1];
            for (int r = 0; r < response.Values.GetLength(0); r++)
            {
                values[r, 0] = string.Empty;
                for (int c = 0; c < response.Values.GetLength(1); c++)
                {
                    object value = response.Values[r, c];
                    // Only the exact string "Total" is localized.
                    values[r, c + 1] = "Total".Equals(value) ? localizer.BoardLocalize("Total") : value;
                }
            }
            return values;
        }

        /// <summary>
        /// Indents the labels of a drill-down's values one step for each level below the row (0-based) it hangs from.
        /// </summary>
        public object[,] ArrayLabelInsertIndentation(object[,] values, int level, int parentRow)
        {
            // Two spaces per level.
            string indentation = new string(' ', 2 * (level + DrillLevelOf(parentRow)));
            // Label columns that the values do not reach are passed over.
            foreach (int c in GetLabelColumn(false).Where(c => c < values.GetLength(1)))
            {
                for (int r = 0; r < values.GetLength(0); r++)
                {
                    values[r, c] = indentation + values[r, c];
                }
            }
            return values;
        }

        /// <summary>
        /// The array with the rows of another put after its row at (0-based).
        /// </summary>
        public static T[,] ArrayInsertRow<T>(T[,] array, T[,] rows, int at)
        {
            // at = -1 puts the rows first. Example: 4 rows, 2 inserted at 1: rows 0 and 1 of
            // array, the two new rows, then rows 2 and 3 of array.
            T[,] result = new T[array.GetLength(0) + rows.GetLength(0), array.GetLength(1)];
            for (int r = 0; r < result.GetLength(0); r++)
            {
                for (int c = 0; c < result.GetLength(1); c++)
                {
                    if (r <= at)
                    {
                        result[r, c] = array[r, c];
                    }
                    else if (r <= at + rows.GetLength(0))
                    {
                        // Columns that rows lacks get the default of T.
                        result[r, c] = c < rows.GetLength(1) ? rows[r - at - 1, c] : default(T);
                    }
                    else
                    {
                        result[r, c] = array[r - rows.GetLength(0), c];
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// The array without its rows from to to (0-based, both included).
        /// </summary>
        public static T[,] ArrayRemoveRow<T>(T[,] array, int from, int to)
        {
            // to = from - 1 removes nothing and gives a copy.
            int count = to - from + 1;
            T[,] result = new T[array.GetLength(0) - count, array.GetLength(1)];
            for (int r = 0; r < result.GetLength(0); r++)
            {
                for (int c = 0; c < result.GetLength(1); c++)
                {
                    result[r, c] = array[r < from ? r : r + count, c];
                }
            }
            return result;
        }

        public static object[,] ArrayRemoveLastRow(object[,] array)
        {
            return ArrayRemoveRow(array, array.GetLength(0) - 1, array.GetLength(0) - 1);
        }

        /// <summary>
        /// The number of rows that hang from the 1-based row: its drill-down's, with the drill-downs inside it.
        /// </summary>
        private int DrillRowsCount(int row)
        {
            int count = 0;
            // Counts the rows after the parent deeper than it. Parent at level 0, then rows at
            // levels 1, 2, 1, 0: the count is 3.
            while (row + count < Rows.Count && DrillLevelOf(row + count) > DrillLevelOf(row - 1))
            {
                count++;
            }
            return count;
        }

        /// <summary>
        /// The drill level of the row (0-based, as in Values); 0 for a row of the layout.
        /// </summary>
        private int DrillLevelOf(int row)
        {
            var drill = Rows[row] as DrillSpreadRowDescription;
            return drill == null ? 0 : drill.DrillLevel;
        }

        /// <summary>
        /// With Excel formulas, the grand total row sums the rows above it less the subtotal rows and the rows of the drill-downs
        /// that hang from the layout's rows; only on the rows that Values has (a refresh's values have no drill-down rows until
        /// they are put back).
        /// </summary>
        private void WriteTotalFormulas()
        {
            // Stops at the shorter of Rows and Values, since a refresh's Values can have fewer
            // rows.
            for (int r = 0; _formulasStart != null && r < Rows.Count && r < Values.GetLength(0); r++)
            {
                if (!(Rows[r] is GrandTotalSpreadRowDescription))
                {
                    continue;
                }
                foreach (var col in Cols.Where(c => !(c is LabelSpreadColDescription)))
                {
                    // Values column SpreadCol is pasted as column SpreadCol - 1, so it lands on
                    // sheet column start + SpreadCol - 1. ColumnName(2) is "B".
                    string column = ColumnName(_formulasStart.Col + col.SpreadCol - 1);
                    // Values row k is on sheet row start + k. With start row 1 and the grand total
                    // at r = 10: =SUM(B3:B10).
                    string formula = string.Format("=SUM({0}{1}:{0}{2})", column, _formulasStart.Row + HeadingRows, _formulasStart.Row + r - 1);
                    foreach (int row in Enumerable.Range(0, r).Where(k => Rows[k] is TotalSpreadRowDescription))
                    {
                        // Subtotals are taken out so their rows are not counted twice.
                        formula += string.Format("-{0}{1}", column, _formulasStart.Row + row);
                    }
                    // Only drill-downs from layout rows; a nested one lies inside its parent's
                    // span and would be taken out twice.
                    foreach (int row in RowDrillGroups.Keys.Where(k => DrillLevelOf(k - 1) == 0))
                    {
                        formula += string.Format("-SUM({0}{1}:{0}{2})", column, _formulasStart.Row + row, _formulasStart.Row + row + DrillRowsCount(row) - 1);
                    }
                    Values[r, col.SpreadCol] = formula;
                }
            }
        }

        private void ShiftDrillGroups(int row, int count)
        {
            // Read into a list first, since the dictionary cannot change while it is enumerated;
            // all are removed before any is added, so a moved key cannot collide with one not yet
            // moved.
            var moved = RowDrillGroups.Where(g => g.Key > row).ToList();
            foreach (var group in moved)
            {
                RowDrillGroups.Remove(group.Key);
            }
            foreach (var group in moved)
            {
                RowDrillGroups.Add(group.Key + count, group.Value);
            }
            // Many rows share one GuidLayout; Distinct moves each one once.
            foreach (var drill in Rows.OfType<DrillSpreadRowDescription>().Select(d => d.GuidLayout).Distinct().Where(g => g.ID > row))
            {
                drill.ID += count;
            }
        }

        private static SpreadRowDescription RowDescription(SpreadRowAttribute attribute, int index, CoreLayout layout)
        {
            SpreadRowDescription row;
            if (index < HeadingRows)
            {
                row = new LabelSpreadRowDescription();
            }
            else if (attribute.ElementsIdx.Count > 0 && attribute.ElementsIdx.All(e => e == 0))
            {
                row = new GrandTotalSpreadRowDescription();
            }
            else if (attribute.ElementsIdx.Contains(0))
            {
                row = new TotalSpreadRowDescription { EntityOrdinalPosition = attribute.ElementsIdx.IndexOf(0) - 1 };
            }
            else
            {
                row = new ValueSpreadRowDescription { EntityOrdinalPosition = layout.ByRowIdx.Count - 1 };
            }
            if (row is LabelSpreadRowDescription || row is GrandTotalSpreadRowDescription)
            {
                // Label and grand total rows belong to no entity.
                row.EntityOrdinalPosition = -1;
            }
            row.ElementsIdx = attribute.ElementsIdx;
            return row;
        }

        private static SpreadColDescription ColDescription(SpreadColAttribute attribute, int index, CoreLayout layout)
        {
            SpreadColDescription col;
            switch (attribute.LTVGtype)
            {
                case LTVGenum.L:
                    col = new LabelSpreadColDescription { EntityOrdinalPosition = index };
                    break;
                case LTVGenum.G:
                    col = new GrandTotalSpreadColDescription { EntityOrdinalPosition = -1 };
                    break;
                case LTVGenum.T:
                    col = new TotalSpreadColDescription { EntityOrdinalPosition = attribute.ElementsIdx.IndexOf(0) - 1 };
                    break;
                default:
                    col = new ValueSpreadColDescription
                    {
                        EntityOrdinalPosition = layout.ByColIdx.Count - 1,
                        EntityIdx = layout.ByColIdx.LastOrDefault(),
                        ElementIdx = attribute.ElementsIdx.LastOrDefault()
                    };
                    break;
            }
            col.BlockID = attribute.BlockID;
            col.LTVGtype = attribute.LTVGtype;
            col.SpreadCol = index + 1;
            return col;
        }

        private static byte[,] LockedCellsOf(LayoutResponse response, int rows, int cols)
        {
            // One more on each side than asked, to give back the shape of Values with its symbol
            // column.
            byte[,] locked = new byte[rows + 1, cols + 1];
            foreach (var info in response.CellsInfo ?? new List<CellInfo>())
            {
                // The result's column c is column c + 1 here.
                locked[info.Row, info.Column + 1] = info.IsLocked ? (byte)1 : (byte)0;
            }
            return locked;
        }

        private static string ColumnName(int column)
        {
            string name = string.Empty;
            // Letters in base 26 with no zero: 1 is A, 26 is Z, 27 is AA, 28 is AB; 0 or less
            // gives an empty name.
            for (; column > 0; column = (column - 1) / 26)
            {
                name = (char)('A' + (column - 1) % 26) + name;
            }
            return name;
        }
    }
}
