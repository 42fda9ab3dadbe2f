/*
 * Tests for ToolboxControlActions, which edits the per-database selection lists in
 * ClientFilters.Selections and entity-to-elements maps. Each test builds selections or maps from
 * the SalesDatabase entity indices and compares the result as text. The three operations covered
 * are applying one selection, resetting selections from what the controls hold, and collecting the
 * members of spreadsheet rows and columns.
 */
using System.Collections.Generic;
using System.Linq;
using BoardClientLibrary.Utilities;
using BoardSharedStructures;
using Xunit;
using static BoardClientLibrary.Tests.SalesDatabase;

namespace BoardClientLibrary.Tests
{
    public class ToolboxControlActionsTests
    {
        /// <summary>
        /// Renders selections in list order, each as its entity index, a colon and its
        /// comma-separated element indices. For example, a selection on entity 6 holding element 2
        /// renders as "6:2".
        /// </summary>
        private static string Text(IEnumerable<UserSelection> selections)
        {
            return string.Join(" ", selections.Select(s => s.EntityIdx + ":" + string.Join(",", s.ElementsList.Select(e => e.ElementIdx))));
        }

        [Theory]
        [InlineData(true, "11:1 6:2")]
        [InlineData(false, "1:3 11:1 6:2")]
        public void ASelectionTakesThePlaceOfTheOneOnItsEntity(bool clearLessAggregate, string expected)
        {
            var filters = new ClientFilters();
            // The expected strings show that Year renders as 6, Month as 1 and Category as 11. The
            // dynamic selection on Month appears in neither expected string. With
            // clearLessAggregate the Month selection is dropped too, while Category stays in both
            // cases. The new Year selection replaces the old one at the end of the list.
            filters.Selections[Name] = new List<UserSelection> { Selection(Year, 1), Selection(Month, 3), Selection(Category, 1), new DynamicUserSelection { EntityIdx = Month } };

            var applied = ToolboxControlActions.ApplySelection(Name, Selection(Year, 2), clearLessAggregate, Dictionary, filters);

            Assert.Equal(expected, Text(filters.Selections[Name]));
            Assert.Equal(new[] { 2 }, applied[Year]);
        }

        [Fact]
        public void AResetKeepsWhatTheControlsHoldAboveTheResetEntities()
        {
            var filters = new ClientFilters();
            filters.Selections[Name] = new List<UserSelection> { Selection(Year, 1) };
            var control = new SortedDictionary<int, List<int>> { { Year, new List<int> { 2 } }, { Month, new List<int> { 3 } }, { Product, new List<int> { 1 } } };

            // The originals are copied through XAML, which Mono's System.Xaml cannot read back: none here.
            ToolboxControlActions.ResetSelection(Name, Dictionary, filters, null, new[] { control }, new[] { Month, Customer });

            // Year 2 and Product 1 come from the control, the old Year 1 selection is gone, and
            // the reset entities Month and Customer leave no selection.
            Assert.Equal("6:2 10:1", Text(filters.Selections[Name]));
            Assert.Equal(new[] { Year, Product }, control.Keys);
        }

        [Fact]
        public void AResetOfFiltersWithoutSelectionsOnTheDatabaseStartsThem()
        {
            var filters = new ClientFilters();

            ToolboxControlActions.ResetSelection(Name, Dictionary, filters, null, null, null);

            // Resetting a database with no entry in Selections is expected to create an empty list
            // for it.
            Assert.Empty(filters.Selections[Name]);
        }

        [Fact]
        public void TheMembersOfARowAndAColumnAreCollectedOnce()
        {
            var layout = new CoreLayout { ByRowIdx = { Year, Month }, ByColIdx = { Product } };
            var row = new SpreadRowAttribute { ElementsIdx = { 2, 3 } };
            var column = new SpreadColAttribute { ElementsIdx = { 1 } };
            var response = new LayoutResponse { SpreadRowAttributes = new[] { row }, SpreadColAttributes = new[] { column } };
            var collected = new SortedDictionary<int, List<int>> { { Year, new List<int> { 2 } } };

            // Trace: Year already holds 2, so the row {2,3} on Year and Month adds only Month 3,
            // and the column adds Product 1. The second row {1,1} adds Year 1 and Month 1. Because
            // the map is sorted by key, Month (1) comes first and Product (10) last.
            ToolboxControlActions.FillSelection(response, layout, collected, row, column);
            ToolboxControlActions.FillSelection(response, layout, collected, new SpreadRowAttribute { ElementsIdx = { 1, 1 } });

            Assert.Equal("1:3,1 6:2,1 10:1", string.Join(" ", collected.Select(p => p.Key + ":" + string.Join(",", p.Value))));
        }
    }
}
