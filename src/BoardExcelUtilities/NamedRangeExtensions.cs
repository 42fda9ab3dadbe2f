/*
 * Extends NamedRange to turn its stored worksheet name, start cell and size into a live Excel
 * Range on a given workbook.
 */
using System;
using Microsoft.Office.Interop.Excel;
using BoardSharedStructures;

namespace BoardExcelUtilities
{
    public static class NamedRangeExtensions
    {
        public static Range GetRange(this NamedRange namedRange, _Workbook workbook)
        {
            dynamic worksheet = workbook.Worksheets[namedRange.WorksheetName];
            dynamic startCell = worksheet.Cells(namedRange.Start.Row, namedRange.Start.Col);
            // The end cell is start plus size minus one: start row 2, column 3 with size 4 by 2
            // ends at row 5, column 4.
            dynamic endCell = worksheet.Cells(namedRange.Start.Row + namedRange.Size.Row - 1, namedRange.Start.Col + namedRange.Size.Col - 1);

            return worksheet.Range[startCell, endCell];
        }
    }
}
