/*
 * Checks GenerateFlattenedDataSet, which joins a parent table and its child table through their
 * relation into one table, and CreateDataSetString, which dumps a data set as tab-separated text.
 */
using System.Data;
using BoardClientLibrary.Extensions;
using Xunit;

namespace BoardClientLibrary.Tests
{
    public class DataSetExtensionsTests
    {
        /// <summary>
        /// Three customers linked to orders by Id and CustomerId: the first has one order, the
        /// second two, one holding a tab and a new line, and the third none.
        /// </summary>
        private static DataSet Customers()
        {
            var ds = new DataSet("Result");
            var customers = ds.Tables.Add("Customer");
            customers.Columns.Add("Id", typeof(int));
            customers.Columns.Add("Name");
            var orders = ds.Tables.Add("Order");
            orders.Columns.Add("CustomerId", typeof(int));
            orders.Columns.Add("Product");
            ds.Relations.Add(customers.Columns["Id"], orders.Columns["CustomerId"]);
            customers.Rows.Add(1, "Rossi");
            customers.Rows.Add(2, "Bianchi");
            customers.Rows.Add(3, "Verdi");
            orders.Rows.Add(1, "Chairs");
            orders.Rows.Add(2, "Desks");
            orders.Rows.Add(2, "Lamps\tand\nbulbs");
            return ds;
        }

        [Fact]
        public void EachChildRowBecomesOneFlatRowWithItsParentValues()
        {
            DataTable flat = Customers().GenerateFlattenedDataSet().Tables[0];

            // Parent columns come before child columns, values come back as strings, and the
            // second customer repeats once for each of its orders.
            Assert.Equal(new[] { "Id", "Name", "CustomerId", "Product" }, flat.GetColumnNames());
            Assert.Equal(4, flat.Rows.Count);
            Assert.Equal(new object[] { "1", "Rossi", "1", "Chairs" }, flat.Rows[0].ItemArray);
            Assert.Equal(new object[] { "2", "Bianchi", "2", "Desks" }, flat.Rows[1].ItemArray);
            Assert.Equal(new object[] { "2", "Bianchi", "2", "Lamps\tand\nbulbs" }, flat.Rows[2].ItemArray);
            // The third customer, with no orders, still gets a row, with DBNull in the child
            // columns.
            Assert.Equal("3", flat.Rows[3]["Id"]);
            Assert.Equal(System.DBNull.Value, flat.Rows[3]["Product"]);
        }

        [Fact]
        public void TheDumpIsTabSeparatedWithTabsAndNewLinesInValuesBlanked()
        {
            string dump = Customers().GenerateFlattenedDataSet().CreateDataSetString();

            string[] lines = dump.Split(new[] { System.Environment.NewLine }, System.StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal("Id\tName\tCustomerId\tProduct", lines[0]);
            // lines[3] is the second customer's second order with the tab and new line shown as
            // spaces; five lines are the header plus four rows, and an empty data set gives an
            // empty string.
            Assert.Equal("2\tBianchi\t2\tLamps and bulbs", lines[3]);
            Assert.Equal(5, lines.Length);
            Assert.Equal("", new DataSet().CreateDataSetString());
        }
    }
}
