using BoardSharedStructures;
using Microsoft.Office.Interop.Excel;

namespace BoardExcelUtilities
{
    public partial class ExcelUtilities
    {
        /// <summary>
        /// Excel reads Color as blue-green-red, but white has the same value in either order.
        /// </summary>
        private const int WHITE = 0xFFFFFF;

        /// <summary>
        /// Empties the cells; with clearFormats also gives back their default colours.
        /// </summary>
        public static void ClearWorkSheetCells(Range range, bool clearFormats)
        {
            range.Value2 = null;
            if (clearFormats)
            {
                range.Font.Color = 0;
                range.Interior.Color = WHITE;
            }
        }

        /// <summary>
        /// Writes the layout's values into its sheet from the top-left cell of its named range, in place of those it had:
        /// the read-only cells locked, the totals in grey while they are not valid, else black; the named range takes the new size.
        /// keepFormats leaves the formats of the cells it empties; wrapTextColumns wraps the text of the rows below the headings,
        /// wrapHeaders that of the headings, and expandRows fits the height of the rows to their text.
        /// </summary>
        public static void PasteDataToWorkSheet(ExcelLayoutContext currentLayout, bool keepFormats, bool areTotalsValid, bool wrapTextColumns,
            bool wrapHeaders, _Workbook workbook, bool expandRows)
        {
            ExcelSpreadMetaData spread = currentLayout.SpreadMetaData;
            // Cleared at the old size, before the named range is resized, so cells that only the
            // old result covered are emptied too.
            ClearWorkSheetCells(currentLayout.Range(), !keepFormats && currentLayout.FormatOptions != FormatOptions.None);

            int rows = spread.Values.GetLength(0);
            // One column less than Values: its first column holds the row symbols and is not
            // pasted.
            int cols = spread.Values.GetLength(1) - 1;
            object[,] cells = new object[rows, cols];
            for (int r = 0; r < rows; r++)
            {
                for (int c = 0; c < cols; c++)
                {
                    cells[r, c] = spread.Values[r, c + 1];
                }
            }
            // The range is resized before Range() is read again, so the write below covers the new
            // size.
            currentLayout.NamedRange.Size = new IntPoint(rows, cols);
            Range range = currentLayout.Range();
            range.Value2 = cells;
            currentLayout.AreTotalsValid = areTotalsValid;
            ((Range)range.Range[range.Cells[1, 1], range.Cells[ExcelSpreadMetaData.HeadingRows, cols]]).WrapText = wrapHeaders;
            if (rows > ExcelSpreadMetaData.HeadingRows)
            {
                ((Range)range.Range[range.Cells[ExcelSpreadMetaData.HeadingRows + 1, 1], range.Cells[rows, cols]]).WrapText = wrapTextColumns;
            }
            if (expandRows)
            {
                // Runs after the wrap settings so the heights follow the wrapped text.
                range.Rows.AutoFit();
            }

            // Everything is unlocked first so that, after the loop, only the cells marked 1 stay
            // locked.
            range.Locked = false;
            for (int r = 0; r < rows; r++)
            {
                for (int c = 0; c < cols; c++)
                {
                    bool total = spread.Rows[r] is TotalSpreadRowDescription || spread.Rows[r] is GrandTotalSpreadRowDescription
                        || spread.Cols[c] is TotalSpreadColDescription || spread.Cols[c] is GrandTotalSpreadColDescription;
                    // LockedCells has the shape of Values, so column c of the sheet is c + 1 in
                    // it.
                    if (currentLayout.LockedCells != null && currentLayout.LockedCells[r, c + 1] == 1)
                    {
                        ((Range)range[r + 1, c + 1]).Locked = true;
                    }
                    if (total)
                    {
                        ((Range)range[r + 1, c + 1]).Font.Color = areTotalsValid ? 0 : (int)XlRgbColor.rgbGray;
                    }
                }
            }
        }
    }
}
