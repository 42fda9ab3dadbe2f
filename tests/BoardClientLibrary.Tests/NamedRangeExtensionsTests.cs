/*
 * Checks that a named range finds its worksheet by name regardless of case, here "sales" for the
 * sheet "Sales". The range starts at Start, read as row and column, and spans Size rows and
 * columns. Value2 comes back as a 1-based array, so cell (6, 4) is values[4, 3].
 */
using BoardExcelUtilities;
using BoardSharedStructures;
using Microsoft.Office.Interop.Excel;
using OfficeStandIns;
using Xunit;

namespace BoardClientLibrary.Tests
{
    public class NamedRangeExtensionsTests
    {
        [Fact]
        public void NamedRangeGivesTheRangeOfItsSheetStartAndSize()
        {
            Workbook workbook = new ExcelApplication().Workbooks.Add();
            Worksheet sheet = workbook.Worksheets[2];
            sheet.Name = "Sales";
            sheet.Cells[3, 2].Value2 = "Region";
            sheet.Cells[6, 4].Value2 = 12;
            NamedRange namedRange = new NamedRange { WorksheetName = "sales", Start = new IntPoint(3, 2), Size = new IntPoint(4, 3) };

            Range range = namedRange.GetRange(workbook);

            Assert.Same(sheet, range.Worksheet);
            Assert.Equal(new[] { 3, 2, 4, 3 }, new[] { range.Row, range.Column, range.Rows.Count, range.Columns.Count });
            object[,] values = (object[,])range.Value2;
            Assert.Equal("Region", values[1, 1]);
            Assert.Equal(12.0, values[4, 3]);
        }
    }
}
