/*
 * Exercises the Excel layer on the data loaded by SalesDatabase.Load: custom properties of
 * workbook and sheet, layouts run into a sheet through ExcelLayoutContextExtensions.CreateNew and
 * ExcelUtilities.DisplayResult, total colouring, editing checks, splitting edited totals,
 * drill-down and refresh of ExcelSpreadMetaData, formulas and export to a file. SalesLayout builds
 * the layouts and Run places them, so Cell coordinates are absolute sheet positions. The expected
 * figures follow the cube: Bread 10 in Dec and 20 in Jan, Milk 30 in Jan, Hammer 5 in Dec and 15
 * in Feb.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BoardBaseClasses;
using BoardExcelUtilities;
using BoardSharedStructures;
using Microsoft.Office.Interop.Excel;
using OfficeStandIns;
using Xunit;

namespace BoardClientLibrary.Tests
{
    /// <summary>
    /// Sales by Product (rows) and Month (columns) run into a sheet from B2: two heading rows, Bread, Milk, Hammer and the
    /// total row; the label column B, Dec 2019 to Feb 2020 in C to E and the block's total in F.
    /// </summary>
    public class ExcelTests
    {
        /// <summary>
        /// The key and ID of the Sales block in every SalesLayout, and the BlockID of the value
        /// column in the hand-built response.
        /// </summary>
        private static readonly Guid A = Guid.NewGuid();
        /// <summary>
        /// xUnit makes a new instance per test, so each test works on its own new workbook.
        /// </summary>
        private readonly Workbook m_workbook = new ExcelApplication().Workbooks.Add();
        private readonly Worksheet m_sheet;

        public ExcelTests()
        {
            SalesDatabase.Load();
            m_sheet = m_workbook.Worksheets[1];
            // Run passes this screen to DisplayResult.
            BoardContext.Current.CurrentScreen = new Screen { Guid = Guid.NewGuid(), ScreenName = "Sales" };
        }

        /// <summary>
        /// Puts the given entity by row and the given entities by column, with one Sales block on
        /// the Sales cube; the two total flags give the Total row and column the assertions expect,
        /// and allowChanges sets whether the block may be edited.
        /// </summary>
        private static Layout SalesLayout(bool allowChanges = false, int rowEntity = SalesDatabase.Product, params int[] colEntities)
        {
            var layout = new Layout();
            layout.CoreLayout.DatabaseName = SalesDatabase.Name;
            layout.CoreLayout.Title = "Sales";
            layout.CoreLayout.DownTotal = true;
            layout.CoreLayout.ByRowIdx.Add(rowEntity);
            layout.CoreLayout.ByColIdx.AddRange(colEntities);
            layout.CoreLayout.Blocks.Add(A, new InfocubeBlock { ID = A, Heading = "Sales", CubeName = SalesDatabase.Cube, RowTotal = true, AllowChanges = allowChanges });
            return layout;
        }

        /// <summary>
        /// Creates the context with its top-left at B2 and runs the layout into the sheet, on the
        /// Sales database unless another is named and with empty filters unless some are given.
        /// </summary>
        private ExcelLayoutContext Run(Layout layout, string database = null, ClientFilters filters = null, bool wrapHeaders = false, bool formulas = false, bool pivot = false)
        {
            var metaData = new ExcelSpreadMetaData { Layout = new GuidLayout(layout) };
            var context = ExcelLayoutContextExtensions.CreateNew(new IntPoint(2, 2), m_sheet, database ?? SalesDatabase.Name, metaData, pivot, false, wrapHeaders, formulas, m_workbook);
            ExcelUtilities.DisplayResult(context, true, null, filters ?? new ClientFilters(), m_workbook, BoardContext.Current.CurrentScreen);
            return context;
        }

        /// <summary>
        /// Value2 of the 1-based sheet cell, null when empty.
        /// </summary>
        private object Cell(int row, int col)
        {
            return m_sheet.Cells[row, col].Value2;
        }

        [Fact]
        public void BoardObjectsAreKeptInWorkbookAndSheetPropertiesAndReadBack()
        {
            string text = new string('x', 300);
            // 300 characters exceed one 255-character property, so the value is stored in several
            // pieces and joined again on reading.
            ExcelUtilities.SetWorkbookPropertyBinary("filters", text, m_workbook);
            ((dynamic)m_sheet).CustomProperties.Add("layout", BoardUtilities.SerializationHelper.SerializeToString(42, null));

            var pieces = ((IEnumerable<object>)Enumerable.Cast<object>(m_workbook.CustomDocumentProperties)).Select(p => (string)((dynamic)p).Value).ToList();
            Assert.True(pieces.Count > 1 && pieces.All(p => p.Length <= 255));
            Assert.Equal(text, ExcelUtilities.GetWorkbookPropertyBinary("filters", m_workbook));
            Assert.Equal(42, ExcelUtilities.GetWorksheetPropertyBinary("layout", m_sheet));
            Assert.True(ExcelUtilities.HasWorkbookProperty("filters", m_workbook) && ExcelUtilities.HasWorksheetProperty("layout", m_sheet));

            ExcelUtilities.DeleteWorkbookProperty("filters", m_workbook);
            ExcelUtilities.DeleteWorksheetProperty("layout", m_sheet);
            Assert.False(ExcelUtilities.HasWorkbookProperty("filters", m_workbook) || ExcelUtilities.HasWorksheetProperty("layout", m_sheet));
            // Once deleted, the value reads back as null.
            Assert.Null(ExcelUtilities.GetWorkbookPropertyBinary("filters", m_workbook));
        }

        [Fact]
        public void AWorkbookPropertyInSeveralPiecesIsOverwrittenWhole()
        {
            ExcelUtilities.SetWorkbookPropertyBinary("filters", new string('x', 600), m_workbook);
            // The one-character write must leave none of the longer value's extra pieces behind,
            // or reading would join them onto the y.
            ExcelUtilities.SetWorkbookPropertyBinary("filters", "y", m_workbook);

            Assert.Equal("y", ExcelUtilities.GetWorkbookPropertyBinary("filters", m_workbook));
        }

        [Fact]
        public void TheUndoModeOfASheetIsReadFromItsProperty()
        {
            ((dynamic)m_sheet).CustomProperties.Add("SaveUndoMode", BoardUtilities.SerializationHelper.SerializeToString(true, null));
            Assert.True(ExcelUtilities.GetWorksheetSaveUndoMode(m_sheet));
        }

        [Fact]
        public void ALayoutRunsIntoTheSheetWithLabelsTotalsLockedCellsAndItsNamedRange()
        {
            var context = Run(SalesLayout(false, SalesDatabase.Product, SalesDatabase.Month));

            // Row 2 has the row entity's name over the labels and the block heading over every
            // value column; row 3 has the months and Total.
            Assert.Equal(new object[] { "Product", "Sales", "Sales", "Sales", "Sales" }, Enumerable.Range(2, 5).Select(c => Cell(2, c)));
            Assert.Equal(new object[] { null, "Dec 2019", "Jan 2020", "Feb 2020", "Total" }, Enumerable.Range(2, 5).Select(c => Cell(3, c)));
            // Row 5 is Milk, sold only in January: 30 there and 30 in the Total column.
            Assert.Equal(new object[] { "Milk", null, 30.0, null, 30.0 }, Enumerable.Range(2, 5).Select(c => Cell(5, c)));
            // Row 7 sums each column: Dec 10 + 5 = 15, Jan 20 + 30 = 50, Feb 15 and 80 overall.
            Assert.Equal(new object[] { "Total", 15.0, 50.0, 15.0, 80.0 }, Enumerable.Range(2, 5).Select(c => Cell(7, c)));
            // With no changes allowed, a value cell such as C4 is locked while the label cell B4
            // is not.
            Assert.Equal(true, m_sheet.Cells[4, 3].Locked);
            Assert.Equal(false, m_sheet.Cells[4, 2].Locked);
            // B2:F7 is 6 rows by 5 columns.
            Assert.Equal(new[] { 6, 5 }, new[] { context.NamedRange.Size.Row, context.NamedRange.Size.Col });

            // UpdateNamedRange records that range as a sheet name, and the sheet ends with that
            // single name.
            ExcelLayoutContextExtensions.UpdateNamedRange(context, m_workbook);
            dynamic names = ((dynamic)m_sheet).Names;
            Assert.Equal(1, (int)names.Count);
            foreach (dynamic name in names)
            {
                Assert.Equal("=Sheet1!$B$2:$F$7", (string)name.Value);
            }
        }

        [Fact]
        public void TheFiltersChooseTheRowsYearLabelsAreWrittenAsTextAndHeadingsWrap()
        {
            var filters = new ClientFilters();
            filters.Selections.Add(SalesDatabase.Name, new List<UserSelection> { SalesDatabase.Selection(SalesDatabase.Year, 2) });

            var context = Run(SalesLayout(false, SalesDatabase.Year), filters: filters, wrapHeaders: true);

            // 2020 is Jan 50 plus Feb 15 = 65, and its label keeps a leading apostrophe so the
            // cell holds text rather than a number.
            Assert.Equal(new object[] { "'2020", 65.0 }, new[] { Cell(4, 2), Cell(4, 3) });
            Assert.Equal("Total", Cell(5, 2));
            // Two heading rows, 2020 and Total make 4 rows.
            Assert.Equal(4, context.NamedRange.Size.Row);
            // Only the heading cell wraps, not the value under it.
            Assert.Equal(new object[] { true, false }, new[] { m_sheet.Cells[3, 3].WrapText, m_sheet.Cells[4, 3].WrapText });
        }

        [Fact]
        public void TheLayoutSelectChoosesTheRowsTheBlockSelectItsCellsAndRowsCrossOnlyRelatedMembers()
        {
            var layout = SalesLayout(false, SalesDatabase.Category);
            layout.CoreLayout.ByRowIdx.Add(SalesDatabase.Product);
            // The layout select keeps Bread and Hammer, so Milk gets no row; the January block's
            // select limits its cells to month 2.
            layout.CoreLayout.References.Add(SalesDatabase.Selection(SalesDatabase.Product, 1, 3));
            var january = new InfocubeBlock { ID = Guid.NewGuid(), Heading = "January", CubeName = SalesDatabase.Cube };
            january.ReferTo.Add(SalesDatabase.Selection(SalesDatabase.Month, 2));
            layout.CoreLayout.Blocks.Add(january.ID, january);

            Run(layout);

            // Food pairs only with Bread and Tools only with Hammer; Bread sold 30 overall and 20
            // in January, Hammer 20 and nothing in January.
            Assert.Equal(new object[] { "Food", "Bread", 30.0, 20.0 }, Enumerable.Range(2, 4).Select(c => Cell(4, c)));
            Assert.Equal(new object[] { "Tools", "Hammer", 20.0, null }, Enumerable.Range(2, 4).Select(c => Cell(5, c)));
            // The Total row sums each block column: 30 + 20 = 50 and 20.
            Assert.Equal(new object[] { 50.0, 20.0 }, new[] { Cell(6, 4), Cell(6, 5) });
        }

        [Fact]
        public void TheTotalsAreGreyWhileNotValidAndLoseTheGreyWhenValidAgain()
        {
            var context = Run(SalesLayout(false, SalesDatabase.Product, SalesDatabase.Month));
            // Passing false as the second argument of DisplayResult is the not-valid run, and the
            // Total label in B7 takes the asserted colour.
            ExcelUtilities.DisplayResult(context, false, null, new ClientFilters(), m_workbook, BoardContext.Current.CurrentScreen);
            Assert.Equal(8421504, Convert.ToInt32(m_sheet.Cells[7, 2].Font.Color));

            ExcelUtilities.DisplayResult(context, true, null, new ClientFilters(), m_workbook, BoardContext.Current.CurrentScreen);

            // A valid run puts both the Total heading F3 and the Total label B7 back to colour 0.
            Assert.Equal(new[] { 0, 0 }, new int[] { Convert.ToInt32(m_sheet.Cells[3, 6].Font.Color), Convert.ToInt32(m_sheet.Cells[7, 2].Font.Color) });
        }

        [Fact]
        public void WithoutLockedCellsTheTotalsAreStillGreyWhileNotValid()
        {
            var context = Run(SalesLayout(false, SalesDatabase.Product, SalesDatabase.Month));
            // With LockedCells cleared, PasteDataToWorkSheet must still colour the totals.
            context.LockedCells = null;

            ExcelUtilities.PasteDataToWorkSheet(context, false, false, false, false, m_workbook, false);

            Assert.Equal(8421504, Convert.ToInt32(m_sheet.Cells[7, 2].Font.Color));
        }

        [Fact]
        public void AServerErrorIsWrittenInTheTopLeftCell()
        {
            Run(SalesLayout(), "Nowhere");

            // The server's error text takes the place of the layout in the top-left cell B2.
            Assert.Equal("The database 'Nowhere' does not exist.", Cell(2, 2));
        }

        [Fact]
        public void EditingAndValidationChecks()
        {
            var context = Run(SalesLayout());
            // Editing follows the block's AllowChanges: off here, on for SalesLayout(true).
            Assert.False(ExcelUtilities.IsEditingEnabled(context));
            Assert.True(ExcelUtilities.IsEditingEnabled(Run(SalesLayout(true))));

            Assert.True(ExcelUtilities.DataValidationWorkSheet(context));
            m_sheet.Cells[4, 2].Value2 = "Rye bread";
            // Rewriting the Bread label in B4 makes the check fail.
            Assert.False(ExcelUtilities.DataValidationWorkSheet(context));

            var excel = (ExcelApplication)m_workbook.Application;
            Assert.False(ExcelUtilities.CurrentSheetIsInEditing(excel));
            excel.CellEditing = true;
            // CurrentSheetIsInEditing follows the application's CellEditing flag.
            Assert.True(ExcelUtilities.CurrentSheetIsInEditing(excel));
        }

        [Fact]
        public void InPivotModeTheLabelCheckFindsAnEditedLabel()
        {
            // The same label check holds when the layout runs in pivot mode with editing allowed.
            var context = Run(SalesLayout(true, SalesDatabase.Product, SalesDatabase.Month), pivot: true);

            Assert.True(ExcelUtilities.DataValidationWorkSheet(context));
            m_sheet.Cells[4, 2].Value2 = "Rye bread";
            Assert.False(ExcelUtilities.DataValidationWorkSheet(context));
        }

        [Fact]
        public void TheHashOfASheetsValuesFollowsTheValues()
        {
            var values = new object[,] { { "Bread", 10.0 } };
            string hash = ExcelUtilities.GetFileHash(values);

            // The hash is 59 characters, equal for equal arrays and different once a value
            // changes.
            Assert.Equal(59, hash.Length);
            Assert.Equal(hash, ExcelUtilities.GetFileHash(new object[,] { { "Bread", 10.0 } }));
            Assert.NotEqual(hash, ExcelUtilities.GetFileHash(new object[,] { { "Bread", 11.0 } }));
        }

        /// <summary>
        /// B2:G7, one column wider than the layout's B2:F7.
        /// </summary>
        private Range ValueRange()
        {
            return m_sheet.Range[m_sheet.Cells[2, 2], m_sheet.Cells[7, 7]];
        }

        [Fact]
        public void AnEditedTotalColumnIsSplitOverTheColumnsOfItsBlock()
        {
            var context = Run(SalesLayout(true, SalesDatabase.Product, SalesDatabase.Month));
            m_sheet.Cells[4, 6].Value2 = 60.0;

            // F4 is row 3, column 5 of ValueRange counted from B2, the 3 and 5 passed; 30 is
            // Bread's old total.
            ExcelSplitSplatUtilities.SplitSplatColumnGrandTotal(m_sheet, context, 3, 5, ValueRange(), false, 30.0);

            // Bread's Dec 10 and Jan 20 scale by 60 / 30 = 2 to 20 and 40, and the empty Feb cell
            // stays empty.
            Assert.Equal(new object[] { 20.0, 40.0, null, 60.0 }, Enumerable.Range(3, 4).Select(c => Cell(4, c)));
            // Cells changed by the split get the asserted fill colour.
            Assert.Equal(0x99FFFF, Convert.ToInt32(m_sheet.Cells[4, 3].Interior.Color));
        }

        [Fact]
        public void TheGrandTotalIsSplitOverEveryDetailCellLeavingEmptyCellsEmpty()
        {
            var context = Run(SalesLayout(true, SalesDatabase.Product, SalesDatabase.Month));
            m_sheet.Cells[7, 6].Value2 = 160.0;

            // F7 is row 6, column 5 of ValueRange, and 80 is the old grand total, so every detail
            // cell doubles.
            ExcelSplitSplatUtilities.SplitSplatColumnGrandTotal(m_sheet, context, 6, 5, ValueRange(), false, 80.0);

            Assert.Equal(new object[] { null, 60.0, null, 60.0 }, Enumerable.Range(3, 4).Select(c => Cell(5, c)));
            // Milk's 30 becomes 60, Hammer's Dec 5 and Feb 15 become 10 and 30, and empty cells
            // stay empty.
            Assert.Equal(new object[] { 10.0, null, 30.0, 40.0 }, Enumerable.Range(3, 4).Select(c => Cell(6, c)));
            Assert.Equal(0x99FFFF, Convert.ToInt32(m_sheet.Cells[5, 4].Interior.Color));
            // Milk's changed January cell D5 takes the change fill, while its empty December cell
            // C5 keeps the other one.
            Assert.Equal(16777215, Convert.ToInt32(m_sheet.Cells[5, 3].Interior.Color));
        }

        private ExcelLayoutContext DrilledFromFood(bool formulas = false)
        {
            var layout = SalesLayout(false, SalesDatabase.Category);
            // Drill action 0 continues the drill on Product.
            layout.DrillDownActions.Add(0, new ContinueDrillDownAction { Entity = SalesDatabase.Product });
            var context = Run(layout, formulas: formulas);
            context.SpreadMetaData.CreateDrillLayoutAndExecute(3, SalesDatabase.Product, m_sheet, m_workbook);
            return context;
        }

        [Fact]
        public void ADrillDownPutsItsRowsUnderTheRowDrilledFromWhichIsLockedButItsLabel()
        {
            var context = DrilledFromFood();
            var metaData = context.SpreadMetaData;

            // Food's label gains the drill note, Bread and Milk are inserted under it indented by
            // two spaces, and Tools follows.
            Assert.Equal(new object[] { "Food [Drill by: Product]", "  Bread", "  Milk", "Tools" }, Enumerable.Range(2, 4).Select(r => metaData.Values[r, 1]));
            Assert.Equal(new object[] { 30.0, 30.0 }, new[] { metaData.Values[3, 2], metaData.Values[4, 2] });
            // The two inserted rows sit at drill level 1.
            Assert.All(metaData.Rows.Skip(3).Take(2), r => Assert.Equal(1, ((DrillSpreadRowDescription)r).DrillLevel));
            // The drill group is keyed by the 3 passed to CreateDrillLayoutAndExecute.
            Assert.Equal(new[] { 3 }, metaData.RowDrillGroups.Keys);
            // LockedCells grows with Values, so every drilled row has a lock entry.
            Assert.Equal(metaData.Values.GetLength(0), metaData.LockedCells.GetLength(0));

            ExcelUtilities.LockWorkSheetParentDrillRow(context);
            // The Food row is locked in its columns 0 and 2, while column 1, its label in Values,
            // stays unlocked.
            Assert.Equal(new byte[] { 1, 0, 1 }, Enumerable.Range(0, 3).Select(c => metaData.LockedCells[2, c]));
        }

        [Fact]
        public void ARefreshAfterDataEntryRebuildsTheDrillDownAndItsLabel()
        {
            var context = DrilledFromFood();
            var metaData = context.SpreadMetaData;
            var response = BoardServerInterface.BoardServerInterface.ExecuteLayoutToSpread(metaData.Layout.Layout.CoreLayout, Guid.Empty, SalesDatabase.Name, new ClientFilters(), null, "Excel", null, Guid.Empty);
            // The 99 set at column 1 of the fresh response must show at column 2 of Values,
            // proving the refresh uses the new data.
            response.Values[2, 1] = 99.0;

            metaData.FillValuesFromDataEntry(new SortedDictionary<int, LayoutResponse> { { 0, response } }, false, false, m_sheet, m_workbook, context.NamedRange);

            // The drill rows and Food's drill note come back after the refresh, with Total under
            // Tools, seven rows in all.
            Assert.Equal(new object[] { "Food [Drill by: Product]", "  Bread", "  Milk", "Tools", "Total" }, Enumerable.Range(2, 5).Select(r => metaData.Values[r, 1]));
            Assert.Equal(99.0, metaData.Values[2, 2]);
            Assert.Equal(7, metaData.Rows.Count);
        }

        [Fact]
        public void WithFormulasTheTotalSumsTheLayoutsRowsAfterADrillDownAndARefresh()
        {
            var context = DrilledFromFood(true);
            var metaData = context.SpreadMetaData;
            // Sheet rows 4 to 7 hold Food, Bread, Milk and Tools; subtracting the drilled rows
            // C5:C6 keeps Bread and Milk from being counted again on top of Food.
            Assert.Equal("=SUM(C4:C7)-SUM(C5:C6)", metaData.Values[6, 2]);

            var response = BoardServerInterface.BoardServerInterface.ExecuteLayoutToSpread(metaData.Layout.Layout.CoreLayout, Guid.Empty, SalesDatabase.Name, new ClientFilters(), null, "Excel", null, Guid.Empty);
            metaData.FillValuesFromDataEntry(new SortedDictionary<int, LayoutResponse> { { 0, response } }, false, true, m_sheet, m_workbook, context.NamedRange);

            Assert.Equal(new object[] { "Tools", "Total" }, new[] { metaData.Values[5, 1], metaData.Values[6, 1] });
            // The formula is unchanged after the refresh.
            Assert.Equal("=SUM(C4:C7)-SUM(C5:C6)", metaData.Values[6, 2]);
        }

        [Fact]
        public void WithFormulasTheGrandTotalLeavesOutTheSubtotalRows()
        {
            var layout = SalesLayout(false, SalesDatabase.Category);
            layout.CoreLayout.ByRowIdx.Add(SalesDatabase.Product);
            // Gives each response row its Category and Product indices, 0 marking a total.
            Func<int, int, SpreadRowAttribute> row = (c, p) => new SpreadRowAttribute { ElementsIdx = new List<int> { c, p } };
            var response = new LayoutResponse
            {
                Values = new object[,] { { "Category", "Product", "Sales" }, { null, null, null }, { "Food", "Bread", 30.0 }, { "Food", "Milk", 30.0 },
                    { "Food", "Total", 60.0 }, { "Tools", "Hammer", 20.0 }, { "Tools", "Total", 20.0 }, { "Total", "Total", 80.0 } },
                SpreadRowAttributes = new[] { new SpreadRowAttribute(), new SpreadRowAttribute(), row(1, 1), row(1, 2), row(1, 0), row(2, 3), row(2, 0), row(0, 0) },
                SpreadColAttributes = new[] { new SpreadColAttribute { LTVGtype = LTVGenum.L }, new SpreadColAttribute { LTVGtype = LTVGenum.L }, new SpreadColAttribute { LTVGtype = LTVGenum.V, BlockID = A } }
            };
            var metaData = new ExcelSpreadMetaData { Layout = new GuidLayout(layout) };

            metaData.ExecuteLayout(new BoardUtilities.Globalization.WinLocalizer(), response, layout.CoreLayout, true, true, false, true, 1, 1);

            // C3:C7 spans Bread to the Tools subtotal, and taking off the Food and Tools subtotals
            // C5 and C7 leaves 30 + 30 + 20 = 80.
            Assert.Equal("=SUM(C3:C7)-C5-C7", metaData.Values[7, 3]);
        }

        [Fact]
        public void TheDrillFiltersSelectTheMembersOfTheValueColumns()
        {
            var metaData = Run(SalesLayout(false, SalesDatabase.Product, SalesDatabase.Month)).SpreadMetaData;
            var filters = new ClientFilters();

            // The value columns cover the three months, so the drill filters get one Month
            // selection of elements 1 to 3.
            metaData.ModifyFiltersForDrill(filters);

            var selection = filters.Selections[SalesDatabase.Name].Single();
            Assert.Equal(SalesDatabase.Month, selection.EntityIdx);
            Assert.Equal(new[] { 1, 2, 3 }, selection.ElementsList.Select(e => e.ElementIdx));
        }

        [Fact]
        public void LayoutsAreExportedToAPlainWorkbookWithTheResultsHandedIn()
        {
            string path = Path.Combine(Path.GetTempPath(), "BoardExport" + Guid.NewGuid().ToString("N"));
            var layout = SalesLayout();
            var handedIn = BoardServerInterface.BoardServerInterface.ExecuteLayoutToSpread(layout.CoreLayout, Guid.Empty, SalesDatabase.Name, new ClientFilters(), null, "Excel", null, Guid.Empty);
            // 7 replaces Bread's value in the handed-in response; finding it in the file shows the
            // export writes these results.
            handedIn.Values[2, 1] = 7.0;

            // The export saves under the given path with .xls appended.
            new ExcelDocumentGenerationSimplified(new List<Layout> { layout }, new List<LayoutResponse> { handedIn }, false, path).Generate(new ExcelApplication(), false);

            Workbook saved = new ExcelApplication().Workbooks.Open(path + ".xls");
            Worksheet sheet = saved.Worksheets[1];
            Assert.Equal(1, saved.Worksheets.Count);
            Assert.Equal("Sales", sheet.Name);
            // The exported sheet is named after the layout title and starts at A1, with the
            // heading in row 1 and Bread in row 3.
            Assert.Equal(new object[] { "Product", "Sales" }, new[] { sheet.Cells[1, 1].Value2, sheet.Cells[1, 2].Value2 });
            Assert.Equal(new object[] { "Bread", 7.0 }, new[] { sheet.Cells[3, 1].Value2, sheet.Cells[3, 2].Value2 });
            File.Delete(path + ".xls");
        }
    }
}
