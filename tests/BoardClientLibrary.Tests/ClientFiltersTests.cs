/*
 * Covers ClientFiltersExtensions: an activation naming database, entities and members becomes
 * index-based selections and back, unknown names fail with a BoardClientException, and
 * ConvertPagesIntoSelects merges one ClientFilters' pages into another's selections. Load gives
 * every test the Sales database whose members the names refer to.
 */
using System.Collections.Generic;
using System.Linq;
using BoardSharedStructures;
using Xunit;
using static BoardClientLibrary.Tests.SalesDatabase;

namespace BoardClientLibrary.Tests
{
    public class ClientFiltersTests
    {
        public ClientFiltersTests()
        {
            Load();
        }

        /// <summary>
        /// Builds activation parameters with one database holding one Include-mode entity, whose
        /// members are given by name.
        /// </summary>
        private static BoardActivationParams Activation(string db, string entity, params string[] members)
        {
            var actEntity = new BoardActivationEntity { Name = entity, SelectionMode = UserSelectionMode.Include };
            actEntity.Members.AddRange(members.Select(m => new BoardActivationMember { Name = m }));
            var actDb = new BoardActivationDatabase { Name = db };
            actDb.Entities.Add(actEntity);
            var activation = new BoardActivationParams();
            activation.Selection.Add(actDb);
            return activation;
        }

        [Fact]
        public void ActivationNamesBecomeFiltersAndBack()
        {
            var activation = Activation(Name, "Product", "P1", "P3");
            // A second entity goes into the same database, so decoding yields two selections in
            // that order.
            activation.Selection[0].Entities.Add(new BoardActivationEntity { Name = "Customer", Members = { new BoardActivationMember { Name = "C1003" } } });

            var filters = activation.DecodeFilters();

            var selections = filters.GetSelection(Name);
            // Member names map to element indices: P1 and P3 to 1 and 3, C1003 to 1003.
            Assert.Equal(new[] { 1, 3 }, selections[0].ElementsList.Select(e => e.ElementIdx));
            Assert.Equal(new[] { 1003 }, selections[1].ElementsList.Select(e => e.ElementIdx));

            // Encoding gives one database back, with each entity's members named again in their
            // order.
            var back = filters.EncodeFilters().Single();
            Assert.Equal(Name, back.Name);
            Assert.Equal(new[] { "Product:P1,P3", "Customer:C1003" }, back.Entities.Select(e => e.Name + ":" + string.Join(",", e.Members.Select(m => m.Name))));

            // RemoveSelection changes the list in place, dropping Product and leaving Customer.
            ClientFiltersExtensions.RemoveSelection(selections, Product);
            Assert.Equal(new[] { Customer }, selections.Select(s => s.EntityIdx));
        }

        [Theory]
        [InlineData("Nowhere", "Product", "P1", "Unable to find database 'Nowhere'.")]
        [InlineData("Sales", "Shop", "P1", "Unable to find entity 'Shop'.")]
        [InlineData("Sales", "Product", "P9", "Unable to find member 'P9'.")]
        [InlineData("Sales", "Customer", "C9999", "Unable to find member 'C9999'.")]
        public void UnknownNamesAreRefused(string db, string entity, string member, string message)
        {
            // The message names whichever database, entity or member is unknown.
            var error = Assert.Throws<BoardClientException>(() => Activation(db, entity, member).DecodeFilters());
            Assert.Equal(message, error.Message);
        }

        [Fact]
        public void PagesBecomeSelectsWithDynamicTimeSelectionsResolved()
        {
            var source = new ClientFilters();
            source.Pages.Add(Name, new List<UserSelection> { Selection(Month, 2), Selection(Product, 3) });
            var destination = new ClientFilters();
            var dynamicYears = new DynamicUserSelection { EntityIdx = Year, ElementsList = { new UserSelectionElement(1), new UserSelectionElement(2) } };
            destination.Selections.Add(Name, new List<UserSelection> { Selection(Product, 1), dynamicYears });

            // Source pages Month 2 and Product 3 meet destination selects Product 1 and a dynamic
            // Year selection.
            var result = source.ConvertPagesIntoSelects(destination);

            var selections = result.GetSelection(Name);
            // Product takes the page's element 3 over the select's 1, Month follows as a new
            // selection, and Year stays last.
            Assert.Equal(new[] { Product, Month, Year }, selections.Select(s => s.EntityIdx));
            Assert.Equal(new[] { 3 }, selections[0].ElementsList.Select(e => e.ElementIdx));
            Assert.Equal(new[] { 2 }, selections[1].ElementsList.Select(e => e.ElementIdx));
            // The dynamic Year selection over elements 1 and 2 comes out as a plain selection
            // holding only element 2.
            Assert.Equal(new[] { 2 }, selections[2].ElementsList.Select(e => e.ElementIdx));
            Assert.IsNotType<DynamicUserSelection>(selections[2]);
            // The destination still holds its two selections, so the result is built without
            // changing it.
            Assert.Equal(2, destination.GetSelection(Name).Count);
        }

        [Fact]
        public void ADatabaseWithoutSelectsTakesItsPagesAsSelectsAndNoSourceKeepsTheDestination()
        {
            var source = new ClientFilters();
            source.Pages.Add(Name, new List<UserSelection> { Selection(Month, 2), Selection(Product) });
            var destination = new ClientFilters();

            var result = source.ConvertPagesIntoSelects(destination);

            // With no selects for the database, the pages carry over in page order as Include
            // selections, Product even with no members.
            Assert.Equal(new[] { Month, Product }, result.GetSelection(Name).Select(s => s.EntityIdx));
            Assert.All(result.GetSelection(Name), s => Assert.Equal(UserSelectionMode.Include, s.Mode));
            // A null source hands back the destination object itself.
            Assert.Same(destination, ClientFiltersExtensions.ConvertPagesIntoSelects(null, destination));
        }
    }
}
