/*
 * Checks the time bar's range helpers against the Sales database: which time entities it offers,
 * how a date span maps onto the elements of a period entity, and that a dynamic selection without
 * the server's filters gives no range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardClientLibrary.DataStructures;
using BoardClientLibrary.ToolboxControls.Timebar;
using BoardSharedStructures;
using BoardSharedStructures.DBManagement;
using Xunit;
using static BoardClientLibrary.Tests.SalesDatabase;

namespace BoardClientLibrary.Tests
{
    public class RangeFinderTests
    {
        [Fact]
        public void TheTimeBarOffersMonthAndYearAndTheOptionalEntitiesTheDatabaseUses()
        {
            var enabled = RangeFinderUtils.GetEnabledEntities(new DBManager_TimeProperties { ActiveDay = true, ActiveQuarter = false, ActiveWeek = true });

            // The keys come in this fixed order, and the false value sits at key 3 while
            // ActiveQuarter is false.
            Assert.Equal(new[] { 7, 8, 1, 3, 6 }, enabled.Keys);
            Assert.Equal(new[] { true, true, true, false, true }, enabled.Values);
        }

        [Theory]
        [InlineData("2019-12-15", "2020-02-01", "201912 202001")]
        [InlineData("2019-12-15", "2020-03-31", "201912 202001 202002")]
        [InlineData("2019-11-01", "2020-03-31", "")]
        public void TheElementsOfADateSpanAreTheMembersOfItsPeriodsUpToTheFirstMissing(string from, string to, string codes)
        {
            var months = new[] { "201912", "202001", "202002" }.ToDictionary(c => c, c => new Element(0, c, c));

            // Ending 2020-02-01 gives only Dec and Jan. Ending in March gives all three and stops
            // at the missing March. Starting in November gives nothing, because its first period
            // is already missing.
            var elements = RangeFinderUtils.GetElements(DateTime.Parse(from), DateTime.Parse(to), Month, months);

            Assert.Equal(codes, string.Join(" ", elements.Select(e => e.Code)));
            Assert.Empty(RangeFinderUtils.GetElements(DateTime.Parse(from), DateTime.Parse(to), Month, new Dictionary<string, Element>()));
        }

        [Fact]
        public void ADynamicTimeSelectionWithoutTheServersFiltersGivesNoRange()
        {
            var filters = new ClientFilters();
            filters.Selections[Name] = new List<UserSelection> { new DynamicUserSelection { EntityIdx = Month } };

            // A DynamicUserSelection on Month with null server filters and a callback returning
            // null gives a null range.
            Assert.Null(RangeFinderUtils.GetTemporalSelection(filters, null, Name, Dictionary, new EntityElementsListFactory(), () => null));
        }
    }
}
