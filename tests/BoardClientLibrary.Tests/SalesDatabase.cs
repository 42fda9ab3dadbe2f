/*
 * Builds one shared Sales database for all tests and loads it into the server interface. The
 * assembly attribute turns off parallel test runs, because every test class shares this static
 * data and the static client context. The static constructor runs once, on first use of any
 * member, so the empty Load only forces that load. Entity and Selection are shortcuts that test
 * classes import with using static.
 */
using System.Collections.Generic;
using BoardServerInterface;
using BoardSharedStructures;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BoardClientLibrary.Tests
{
    /// <summary>
    /// The "Sales" database loaded into the server stand-in: Year (6) over Month (1) in the time tree,
    /// Category (11) over Product (10), and 1005 non-cached customers (20); the cube "Sales" by Product and Month.
    /// </summary>
    public static class SalesDatabase
    {
        public static readonly string Name = "Sales";
        public const string Cube = "Sales";
        /// <summary>
        /// These indexes match the Idx values added below, except Week, which the dictionary does
        /// not hold.
        /// </summary>
        public const int Month = 1, Year = 6, Week = 8, Product = 10, Category = 11, Customer = 20;

        static SalesDatabase()
        {
            var dd = new DataDictionary();
            // Entities sharing a Tree form one hierarchy, with the higher Level the more
            // aggregate; Customer has no Caching set.
            Add(dd, new Entity { Idx = Year, Extended = "Year", Tree = 1, Level = 2, IsTemporal = true, Compliant = true, Caching = true });
            Add(dd, new Entity { Idx = Month, Extended = "Month", Tree = 1, Level = 1, IsTemporal = true, Compliant = true, Caching = true });
            Add(dd, new Entity { Idx = Category, Extended = "Category", Tree = 2, Level = 2, Caching = true });
            Add(dd, new Entity { Idx = Product, Extended = "Product", Tree = 2, Level = 1, Caching = true, CoreEntity = new CoreEntity { CodeWidth = 4 } });
            Add(dd, new Entity { Idx = Customer, Extended = "Customer", Tree = 3, Level = 1 });
            // Link records each pair both ways, parent to child in LessAggregate and child to
            // parent in MoreAggregate.
            Link(dd, Year, Month);
            Link(dd, Category, Product);

            // Relate ties each child element to its parent element, such as Feb 2020 to the year
            // 2020. Each AddCell gives a value followed by entity and element pairs, for example
            // 10 for P1 in Dec 2019.
            var db = new ServerDatabase(Name, dd)
                .AddElement(Year, 1, "2019", "2019").AddElement(Year, 2, "2020", "2020")
                .AddElement(Month, 1, "201912", "Dec 2019").Relate(Month, 1, Year, 1)
                .AddElement(Month, 2, "202001", "Jan 2020").Relate(Month, 2, Year, 2)
                .AddElement(Month, 3, "202002", "Feb 2020").Relate(Month, 3, Year, 2)
                .AddElement(Category, 1, "FOOD", "Food").AddElement(Category, 2, "TOOL", "Tools")
                .AddElement(Product, 1, "P1", "Bread").Relate(Product, 1, Category, 1)
                .AddElement(Product, 2, "P2", "Milk").Relate(Product, 2, Category, 1)
                .AddElement(Product, 3, "P3", "Hammer").Relate(Product, 3, Category, 2)
                .AddCell(Cube, 10, Product, 1, Month, 1).AddCell(Cube, 20, Product, 1, Month, 2)
                .AddCell(Cube, 30, Product, 2, Month, 2)
                .AddCell(Cube, 5, Product, 3, Month, 1).AddCell(Cube, 15, Product, 3, Month, 3);
            // Customer codes are padded to four digits, C0001 up to C1005.
            for (var i = 1; i <= 1005; i++)
            {
                db.AddElement(Customer, i, "C" + i.ToString("0000"), "Customer " + i);
            }
            BoardServerInterface.BoardServerInterface.Load(db);
            Dictionary = dd;
        }

        public static DataDictionary Dictionary { get; private set; }

        /// <summary>
        /// Loads the database into the server stand-in, once.
        /// </summary>
        public static void Load()
        {
        }

        public static Entity Entity(int idx)
        {
            return Dictionary.Entities[idx];
        }

        public static UserSelection Selection(int entityIdx, params int[] elements)
        {
            // An Include selection of the given element indexes; with none given, the list is
            // empty.
            return UserSelection.Create(entityIdx, UserSelectionMode.Include, PagerActionEnum.None, new List<int>(elements));
        }

        private static void Add(DataDictionary dd, Entity entity)
        {
            dd.Entities.Add(entity.Idx, entity);
        }

        private static void Link(DataDictionary dd, int parent, int child)
        {
            dd.Entities[parent].LessAggregate.Add(dd.Entities[child]);
            dd.Entities[child].MoreAggregate.Add(dd.Entities[parent]);
        }
    }
}
