/*
 * Exercises the layout helpers against the sales fixture that Load fills before each test. The
 * tests cover reading and formatting parameter cube values from a layout response, mapping
 * parameter text to enabled and opacity states, and resolving action values to URLs, screens or
 * procedures. They also cover switching off data entry, building drill-down filters and drilled
 * layouts, ordering axis entities and choosing a control title. Small builders make a layout on
 * database Name with Month on rows, infocube blocks wired to that core layout, and a two-row
 * response whose column 0 belongs to block A and column 1 to block B.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardBaseClasses;
using BoardSharedStructures;
using Procedures;
using Xunit;
using static BoardClientLibrary.Tests.SalesDatabase;

namespace BoardClientLibrary.Tests
{
    public class LayoutUtilitiesTests
    {
        private static readonly Guid A = Guid.NewGuid(), B = Guid.NewGuid();

        /// <summary>
        /// xUnit builds a new instance for each test, so Load runs before every test in the class.
        /// </summary>
        public LayoutUtilitiesTests()
        {
            Load();
        }

        /// <summary>
        /// Registers each block under its ID and points the block back at the layout's CoreLayout,
        /// so block and layout share one object.
        /// </summary>
        private static Layout SalesLayout(params Block[] blocks)
        {
            var layout = new Layout();
            layout.CoreLayout.DatabaseName = Name;
            layout.CoreLayout.ByRowIdx.Add(Month);
            foreach (var block in blocks)
            {
                block.CoreLayout = layout.CoreLayout;
                layout.CoreLayout.Blocks.Add(block.ID, block);
            }
            return layout;
        }

        private static InfocubeBlock CubeBlock(Guid id, string letter, params int[] cubeEntities)
        {
            return new InfocubeBlock { ID = id, Letter = letter, CubeName = "Sales", Cube = new Cube { Entities = cubeEntities.ToList() } };
        }

        /// <summary>
        /// Only row 1, the last of the two rows, gets values; row 0 stays null. With
        /// Response(1234.5, null), cell [1,0] holds 1234.5 for block A's V column and cell [1,1] is
        /// null for block B's M column.
        /// </summary>
        private static LayoutResponse Response(params object[] lastRow)
        {
            var values = new object[2, lastRow.Length];
            for (int i = 0; i < lastRow.Length; i++)
            {
                values[1, i] = lastRow[i];
            }
            return new LayoutResponse
            {
                Values = values,
                SpreadColAttributes = new[] { new SpreadColAttribute { BlockID = A, LTVGtype = LTVGenum.V, ColInValues = 0 }, new SpreadColAttribute { BlockID = B, LTVGtype = LTVGenum.M, ColInValues = 1 } }
            };
        }

        [Fact]
        public void ACubeValueIsReadFromTheLastRowOfItsColumnAndFormatted()
        {
            // Block A carries two decimal digits and B none, so these reads show both N2 and N0
            // formatting.
            var layout = SalesLayout(new InfocubeBlock { ID = A, DecDigits = 2 }, new InfocubeBlock { ID = B });
            layout.VisibilityParameterCubeId = A;
            layout.EnabledParameterCubeId = B;
            var values = new ValueControlLayout { CoreLayout = layout.CoreLayout, ValueCubeId = A };

            Assert.Equal(1234.5.ToString("N2"), layout.GetValueToDisplay(Response(1234.5, null), ValueToDisplayEnum.Visibility));
            // B's last-row cell is null, which GetCubeValue reports as 0.
            Assert.Equal(0D, layout.GetCubeValue(Response(1234.5, null), B));
            Assert.Equal(7.ToString("N0"), values.GetValueToDisplay(Response(7, 0), ValueToDisplayEnum.Value));
            // No layout parameter cube is set on this ValueControlLayout, so the display falls
            // back to "N/A", as it does for a null response below.
            Assert.Equal("N/A", values.GetValueToDisplay(Response(7, 0), ValueToDisplayEnum.LayoutParameter));
            Assert.Equal("N/A", layout.GetValueToDisplay(null, ValueToDisplayEnum.Visibility));
        }

        [Fact]
        public void ACubeMissingFromTheResultHasNoValue()
        {
            var layout = SalesLayout(new InfocubeBlock { ID = A });
            // A fresh Guid matches no block and no column, so the opacity value is "N/A" even
            // though the response holds numbers.
            layout.OpacityParameterCubeId = Guid.NewGuid();

            Assert.Equal("N/A", layout.GetValueToDisplay(Response(1.0, 2.0), ValueToDisplayEnum.Opacity));
        }

        /// <summary>
        /// A nonzero value enables the control and reads as a percentage (5 gives 0.05); inverse
        /// turns 5 into disabled and 1 − 0.05 = 0.95; 0 gives disabled and 0, or inverted, enabled
        /// and 1; "N/A" gives enabled and fully opaque.
        /// </summary>
        [Theory]
        [InlineData("5", false, true, 0.05)]
        [InlineData("0", false, false, 0.0)]
        [InlineData("5", true, false, 0.95)]
        [InlineData("0", true, true, 1.0)]
        [InlineData("N/A", false, true, 1.0)]
        public void AParameterValueMapsToEnabledAndOpacity(string value, bool inverse, bool enabled, double opacity)
        {
            var layout = new Layout { IsEnabledInverse = inverse, IsOpacityInverse = inverse };

            Assert.Equal(enabled, layout.GetIsEnabled(value));
            // Six decimal places of precision absorb floating-point rounding in values such as 1 −
            // 0.05.
            Assert.Equal(opacity, layout.GetOpacityFromTransparency(value), 6);
        }

        [Fact]
        public void AnActionLayoutResolvesToAUrlAScreenOrAProcedure()
        {
            var screen = Guid.NewGuid();
            // The capsule knows one screen described "Overview" and one procedure named "Refresh"
            // with the description "Refresh all"; actions are matched by these descriptions.
            var capsule = new Capsule();
            capsule.ScreenList.Add(screen, "Overview");
            capsule.ProceduresList.Add(new CoreProcedure("Refresh", "Refresh all", Name, ProcedureType.Capsule));
            var layout = new ValueControlLayout { CoreLayout = SalesLayout(new InfocubeBlock { ID = A }, new InfocubeBlock { ID = B }).CoreLayout, LayoutParameterCubeId = A };
            // run puts the parameter text into block A's last-row cell and supplies the database
            // procedure list, where "Load#!!#Load data" holds a name and a description split by
            // "#!!#" and "Plain" has no split.
            Func<string, ActionValues> run = parameter => layout.TryExecuteActionFromLayout(Response(parameter, 0), capsule, Name, () => new List<string> { "Load#!!#Load data", "Plain" });

            Assert.Equal("http://board.com", run("http://board.com").NavigateUrl);
            Assert.Equal(screen, run("Overview").ScreenId);
            Assert.Equal("Refresh", run("Refresh all").CoreProcedure.Name);
            // The database procedure is built from the list entry whose description matches, and
            // takes its default database from the database name passed in.
            var databaseProcedure = run("Load data").CoreProcedure;
            Assert.Equal(new[] { "Load", "Load data", Name }, new[] { databaseProcedure.Name, databaseProcedure.Description, databaseProcedure.DefaultDatabase });
            // The entry "Plain" has no description part, and the text "Plain" yields no procedure.
            Assert.Null(run("Plain").CoreProcedure);
            // A ValueControlLayout with no parameter cube id does not count as an action layout.
            Assert.False(new ValueControlLayout().TryExecuteActionFromLayout(Response(0, 0), capsule, Name, () => null).IsActionValueLayout);
        }

        [Fact]
        public void DataEntryIsSwitchedOffBelowTheLicenceTier()
        {
            var block = CubeBlock(A, "a", Month);
            block.AllowChanges = true;

            // BoardContext.Current is shared static state; in design mode the block keeps
            // AllowChanges.
            BoardContext.Current.IsDesignMode = true;
            LayoutUtilities.DisableDataEntryIfNeeded(new List<Block> { block });
            Assert.True(block.AllowChanges);

            BoardContext.Current.IsDesignMode = false;
            // The message that tells the user needs WPF.
            Record.Exception(() => LayoutUtilities.DisableDataEntryIfNeeded(new List<Block> { block }));
            // The assertion runs whether or not the call threw, so AllowChanges is cleared even
            // when the message cannot be shown.
            Assert.False(block.AllowChanges);
        }

        /// <summary>
        /// Rows become Year then Month, because Year is inserted at position 0 ahead of the Month
        /// that SalesLayout adds; Product goes on columns.
        /// </summary>
        private static Layout MatrixLayout()
        {
            var layout = SalesLayout(CubeBlock(A, "a", Month, Product));
            layout.CoreLayout.ByRowIdx.Insert(0, Year);
            layout.CoreLayout.ByColIdx.Add(Product);
            return layout;
        }

        [Fact]
        public void ADrillDownStartsFromTheMembersOfARowAndAColumn()
        {
            var layout = MatrixLayout();
            // Each row attribute lists one member index per row entity in axis order, so {2, 3} is
            // member 2 of the first row entity and member 3 of the second.
            var response = new LayoutResponse
            {
                SpreadRowAttributes = new[] { new SpreadRowAttribute { ElementsIdx = { 2, 3 } }, new SpreadRowAttribute { ElementsIdx = { 2, 0 } } },
                SpreadColAttributes = new[] { new SpreadColAttribute { BlockID = A, ElementsIdx = { 1 } } }
            };

            var fromRow = LayoutUtilities.CreateListDrillDownFrom(layout.CoreLayout, response, response.SpreadRowAttributes[0], false);
            var fromTotal = LayoutUtilities.CreateListDrillDownFrom(layout.CoreLayout, response, response.SpreadRowAttributes[1], true);
            var fromColumn = LayoutUtilities.CreateListDrillDownFromColumn(layout.CoreLayout, response, response.SpreadColAttributes[0]);

            // Pairs read EntityIdx:CurrentElementIdx, one per row entity.
            Assert.Equal(new[] { "6:2", "1:3" }, fromRow.Select(e => e.EntityIdx + ":" + e.CurrentElementIdx));
            // With the flag true, the 0 in the second row's {2, 0} yields no pair, leaving only
            // the first entity.
            Assert.Equal(new[] { "6:2" }, fromTotal.Select(e => e.EntityIdx + ":" + e.CurrentElementIdx));
            Assert.Equal(new[] { "10:1" }, fromColumn.Select(e => e.EntityIdx + ":" + e.CurrentElementIdx));

            // A member that appears in more than one input list still shows up once in its
            // entity's selection.
            var selections = LayoutUtilities.ConvertEntitiesByPageToSelections(fromRow.Concat(fromColumn).Concat(fromTotal));
            Assert.Equal(new[] { Month, Year, Product }, selections.Keys);
            Assert.Equal(new[] { 2 }, selections[Year]);
        }

        [Fact]
        public void ADrilledLayoutShowsTheDrillEntityFilteredByTheCell()
        {
            var layout = MatrixLayout();
            layout.CoreLayout.Blocks[A].Hidden = true;
            var cell = new List<LayoutEntityByPage> { new LayoutEntityByPage { EntityIdx = Year, CurrentElementIdx = 2 }, new LayoutEntityByPage { EntityIdx = Product, CurrentElementIdx = 1 } };

            // Item2 is the drilled layout; the cell's members become page filters and Customer
            // replaces the axes.
            var drilled = LayoutUtilities.ModifyLayoutForDrillDown(layout, cell, null, new ContinueDrillDownAction { Entity = Customer }, null, new ClientFilters());

            Assert.IsType<DataViewLayout>(drilled.Item2);
            Assert.Equal(new[] { Customer }, drilled.Item2.CoreLayout.ByRowIdx);
            Assert.Empty(drilled.Item2.CoreLayout.ByColIdx);
            Assert.Equal(new[] { Year, Product }, drilled.Item2.CoreLayout.EntitiesByPage.Select(e => e.EntityIdx));
            Assert.True(drilled.Item2.CoreLayout.Blocks[A].Hidden);
            // Item1 has block A visible while the drilled copy keeps it hidden, and the source
            // layout's rows stay Year, Month, so the drill works on copies.
            Assert.False(drilled.Item1.CoreLayout.Blocks[A].Hidden);
            Assert.Equal(new[] { Year, Month }, layout.CoreLayout.ByRowIdx);

            // An action with no entity set gives back the very same layout object.
            var none = LayoutUtilities.ModifyLayoutForDrillDown(layout, cell, null, new ContinueDrillDownAction(), null, null);
            Assert.Same(layout, none.Item2);
        }

        [Fact]
        public void EntitiesAddedToAnAxisFollowTheirAggregation()
        {
            var layout = new CoreLayout { DatabaseName = Name };

            // Product, added to rows after Month, is not kept there, and Year, added last, is
            // placed ahead of Month; on columns Category and Product stay in the order added.
            LayoutUtilities.AddEntityByRow(Month, layout, Dictionary);
            LayoutUtilities.AddEntityByRow(Product, layout, Dictionary);
            LayoutUtilities.AddEntityByRow(Year, layout, Dictionary);
            LayoutUtilities.AddEntityByCol(Category, layout, Dictionary);
            LayoutUtilities.AddEntityByCol(Product, layout, Dictionary);

            Assert.Equal(new[] { Year, Month }, layout.ByRowIdx);
            Assert.Equal(new[] { Category, Product }, layout.ByColIdx);
            // GetRowEntities maps the row indexes to dictionary entities in axis order.
            Assert.Equal(new[] { "Year", "Month" }, LayoutUtilities.GetRowEntities(layout, Dictionary).Select(e => e.Description));
        }

        [Fact]
        public void TheTitleOfAControlIsTheMasterMemberOrTheLayoutTitle()
        {
            // The master selection counts only for a database listed here, so Name is made
            // available first.
            BoardContext.Current.AvailableDatabases = new List<string> { Name };
            var layout = SalesLayout(CubeBlock(A, "a", Month));
            layout.CoreLayout.Title = "Sales by month";
            var screen = new Screen { CurrentMasterSelection = new MasterSelection { Database = Name, EntitiesByPage = { new LayoutEntityByPage { EntityIdx = Product, CurrentElementIdx = 3 } } } };

            // With a master selection of member 3 of Product, the title is that member's text.
            // Without one it is the layout title, and with a null screen and a cockpit on another
            // database it is empty.
            Assert.Equal("Hammer", LayoutUtilities.GetToolboxControlTitle(screen, layout));
            Assert.Equal("Sales by month", LayoutUtilities.GetToolboxControlTitle(new Screen(), layout));
            Assert.Equal(string.Empty, LayoutUtilities.GetToolboxControlTitle(null, new CockpitLayout { CoreLayout = { DatabaseName = "Other" } }));
        }
    }
}
