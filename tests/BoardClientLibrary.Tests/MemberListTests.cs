/*
 * Tests member lists of entities, pager and master-selection helpers, the tuner element service
 * and the calendar entity filter against the sales fixture that Load fills before each test.
 * Element lists are compared by code through Codes, and server-side selections come from
 * BoardServerInterface.ExecuteSelection. Tuner and Container are minimal ITunerState and
 * IATOContainer implementations that feed fixed entity and member choices to the tuner service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardClientLibrary.DataStructures;
using BoardClientLibrary.Extensions;
using BoardClientLibrary.ToolboxControls.Pager;
using BoardSharedStructures;
using BoardUtilities;
using Xunit;
using static BoardClientLibrary.Tests.SalesDatabase;

namespace BoardClientLibrary.Tests
{
    public class MemberListTests
    {
        public MemberListTests()
        {
            Load();
        }

        /// <summary>
        /// Passes null through, so a null Elements list reaches the assertion as null.
        /// </summary>
        private static List<string> Codes(IEnumerable<Element> elements)
        {
            return elements == null ? null : elements.Select(e => e.Code).ToList();
        }

        [Fact]
        public void AnEntitysMembersAreListedCachedOrCappedAndFiltered()
        {
            var filters = new ClientFilters();
            filters.Selections.Add(Name, new List<UserSelection> { Selection(Category, 1) });

            // Product with no search text lists all three members, while the factory applies the
            // Category 1 selection in filters and keeps P1 and P2.
            Assert.Equal(new[] { "P1", "P2", "P3" }, Codes(new EntityElementsList(Entity(Product), Name, null, SearchOption.Contains).Elements));
            Assert.Equal(new[] { "P1", "P2" }, Codes(new EntityElementsListFactory().Create(Entity(Product), Name, filters, Dictionary).Elements));
            // Customer is capped: an empty search string returns 1000 members, a null search
            // returns null Elements, and "c100" matches codes C1000 to C1005 regardless of case.
            Assert.Equal(1000, new EntityElementsList(Entity(Customer), Name, string.Empty, SearchOption.Contains).Elements.Count);
            Assert.Equal(new[] { "C1000", "C1001", "C1002", "C1003", "C1004", "C1005" }, Codes(new EntityElementsList(Entity(Customer), Name, "c100", SearchOption.Contains).Elements));
            Assert.Null(new EntityElementsList(Entity(Customer), Name, null, SearchOption.Contains).Elements);
        }

        [Fact]
        public void APagerTakesItsInitialElementInPlaceOfItsOldPage()
        {
            var pages = new GenericSerializableHashtable<string, List<UserSelection>>();
            // With no page list for Name, the call adds nothing.
            PagerUtils.CheckAndInitializeInitialSelectedElement(pages, Name, Month, 0);
            Assert.False(pages.ContainsKey(Name));

            pages.Add(Name, new List<UserSelection> { Selection(Month, 1), Selection(Product, 2) });
            // The Month page is replaced by a selection of member 3 in Sel mode marked
            // UseSelection; the Product page is left alone, so the list still holds two pages.
            PagerUtils.CheckAndInitializeInitialSelectedElement(pages, Name, Month, 3);

            var page = pages[Name].Single(p => p.EntityIdx == Month);
            Assert.Equal(new[] { 3 }, page.ElementsList.Select(e => e.ElementIdx));
            Assert.Equal(UserSelectionMode.Sel, page.Mode);
            Assert.Equal(PagerActionEnum.UseSelection, page.Clicked);
            Assert.Equal(2, pages[Name].Count);
        }

        /// <summary>
        /// Month and Year reset each other in both directions, Month with Product does not, and an
        /// entity paired with itself does not either.
        /// </summary>
        [Theory]
        [InlineData(Month, Year, true)]
        [InlineData(Year, Month, true)]
        [InlineData(Month, Product, false)]
        [InlineData(Customer, Customer, false)]
        public void AMasterSelectionIsResetOnlyInTheSameTree(int entityIdx, int masterEntityIdx, bool reset)
        {
            var master = new MasterSelection();
            master.EntitiesByPage.Add(new LayoutEntityByPage { EntityIdx = masterEntityIdx });
            // wasReset records whether the reset callback ran.
            var wasReset = false;

            PagerUtils.ResetMasterIfIsInSameTree(Dictionary, entityIdx, master, () => wasReset = true);

            Assert.Equal(reset, wasReset);
        }

        [Fact]
        public void PagersWithoutAllKeepTheMemberTheServerShows()
        {
            var filters = new ClientFilters();
            filters.Selections.Add(Name, new List<UserSelection> { Selection(Year, 2) });
            filters.Pages.Add(Name, new List<UserSelection> { new UserSelection(Month, UserSelectionMode.Sel) { PagerNoAll = true }, new UserSelection(Product, UserSelectionMode.Sel) });
            var serverFilters = BoardServerInterface.BoardServerInterface.ExecuteSelection(filters, Name, null).ServerFilters;

            // Month, flagged PagerNoAll, takes member 2 from the server filters; Product, without
            // the flag, keeps an empty list.
            PagerUtils.InitializeNoAll(filters, serverFilters, Name);

            Assert.Equal(new[] { 2 }, filters.GetPage(Name)[0].ElementsList.Select(e => e.ElementIdx));
            Assert.Empty(filters.GetPage(Name)[1].ElementsList);
        }

        [Fact]
        public void ATunerOffersTheMembersLeftByTheOtherTunersAndTheScreen()
        {
            // The service gets the element list factory, a delegate running the selection on the
            // server, and a delegate that reads Elements from a list.
            var service = new TunerElementsService(new EntityElementsListFactory(), (db, f) => BoardServerInterface.BoardServerInterface.ExecuteSelection(f, db, null), list => list.Elements);
            var screenFilters = new ClientFilters();
            screenFilters.Selections.Add(Name, new List<UserSelection> { Selection(Product, 1, 3) });
            // The Category tuner holds member 1 and is set; the Customer tuner holds 0 and counts
            // as unset.
            var container = new Container(new Tuner(Category, 1), new Tuner(Customer, 0));

            var result = service.GetTunerElements(screenFilters, Entity(Product), container, Name, null, null, SearchOption.Contains);

            // The screen allows products 1 and 3, and the Category tuner leaves only P1; Item2 is
            // compared after sorting, so its order does not matter.
            Assert.Equal(new[] { "P1" }, Codes(result.Item1));
            Assert.Equal(new[] { 1, 2 }, result.Item2.OrderBy(i => i));
        }

        [Fact]
        public void TheCalendarEntitiesAreTheCompliantOnesAndAnEnabledWeek()
        {
            var week = new Entity { Idx = Week, Enabled = true };
            var entities = new List<Entity> { Entity(Month), Entity(Product), week, new Entity { Idx = Week } };

            // Month is kept, and Week only when enabled, while Product and the disabled Week are
            // dropped.
            Assert.Equal(new[] { Entity(Month), week }, entities.CalendarEntities());
        }

        private class Tuner : ITunerState
        {
            public Tuner(int entityIdx, int element)
            {
                SelectedEntityIdx = entityIdx;
                SelectedElement = element;
            }

            /// <summary>
            /// Any member other than 0 counts as set.
            /// </summary>
            public bool IsSet { get { return SelectedElement != 0; } }
            public Entity SelectedEntity { get { return Entity(SelectedEntityIdx); } }
            public int SelectedEntityIdx { get; private set; }
            public int SelectedElement { get; private set; }
            public string DataBaseName { get { return Name; } }
            public bool IsEnabled { get; set; }
        }

        private class Container : IATOContainer
        {
            public Container(params ITunerState[] tuners)
            {
                Tuners = tuners;
            }

            public Guid ID { get; } = Guid.NewGuid();
            public bool IsActive { get; set; } = true;
            public IEnumerable<object> AllChildren { get { return Tuners; } }
            public IEnumerable<ITunerState> Tuners { get; private set; }
        }
    }
}
