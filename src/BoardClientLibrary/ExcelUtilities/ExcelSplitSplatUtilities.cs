/*
 * Spreads a change made to one cell of an Excel grid proportionally over related cells above it or
 * to its left. The caller passes the edited cell and its value before the edit.
 * PercentValueChangement turns the new and old values into a ratio. The row and column routines
 * then walk back through the block described by the layout's SpreadMetaData, multiply each
 * non-empty member cell by that ratio and, unless formatting is disabled, recolor it. Grid
 * positions are 1-based offsets into the layout's named range, while the metadata Rows and Cols
 * lists are 0-based, which is why indexes are shifted by one or two.
 */
using System;
using Microsoft.Office.Interop.Excel;
using BoardSharedStructures;
using BoardUtilities.Globalization;
using System.Windows;

namespace BoardExcelUtilities
{
    public class ExcelSplitSplatUtilities
    {                 
        /// <summary>
        /// Returns the ratio of the cell's current value to originalValue, so callers can scale
        /// other cells by it: 80 and 120 under a total edited from 200 to 300 get the ratio 1.5 and
        /// become 120 and 180. A ratio of 1, which leaves cells unchanged, is returned when the
        /// cell is empty, is neither a number nor parseable text, or when originalValue is 0.
        /// </summary>
        public static double PercentValueChangement(Range range,
            ExcelSpreadMetaData sheetSpreadMetaData,
            int Row, int Col,
            double originalValue)
        {           
          
            // Value2 of a multi-cell range is a 1-based array, so the 1-based Row and Col computed
            // by callers index it directly.
            object[,] valuesRangeSplitSplat = range.Value2 as object[,];

            object updatedValue = valuesRangeSplitSplat[Row, Col];

            Double updatedValuDouble =0;
            
            if (updatedValue != null && updatedValue is Double)
            {
                updatedValuDouble = (Double)updatedValue;
            }
            else if (updatedValue != null && updatedValue is String)
            {                              
                // Text that does not parse as a double gives 1 rather than an error.
                if (!Double.TryParse((String)updatedValue, out updatedValuDouble))
                {                    
                    return 1;
                }
            }
            else return 1; 
            
            // Guards the division below, since a zero original value has no meaningful ratio.
            if (originalValue == 0) return 1; 

                        
            return updatedValuDouble / originalValue;        
        }

        // Split splat current row
        public static void SplitSplatDataByRow(Worksheet worksheet,
            ExcelLayoutContext currentLayout,
            Range Target,            
            object originalValue,
            Boolean saveUndoMode)
        {
            // Converts the sheet position into a 1-based offset inside the named range: a target
            // on sheet row 12 with the range starting on row 10 gives row 3.
            int row = Target.Row - currentLayout.NamedRange.Start.Row + 1;
            int col = Target.Column - currentLayout.NamedRange.Start.Col + 1;

            try
            {
                // Builds a range from the named range's top-left cell, extended by the upper
                // bounds of the metadata Values array, so that it can be indexed with the same row
                // and column offsets.
                Range valueRange = worksheet.Cells.Range[worksheet.Cells[currentLayout.NamedRange.Start.Row, currentLayout.NamedRange.Start.Col],
                    worksheet.Cells[currentLayout.SpreadMetaData.Values.GetUpperBound(0) + currentLayout.NamedRange.Start.Row,
                currentLayout.SpreadMetaData.Values.GetUpperBound(1) + currentLayout.NamedRange.Start.Col]];

                // The cast throws if originalValue is not a boxed double, and the catch below
                // reports it.
                Double percentualvalue = PercentValueChangement(valueRange,
                    currentLayout.SpreadMetaData,
                    row, col,
                    (Double)originalValue);

                // Walks upward from the row just above the target. It stops at the first row with
                // the target's EntityOrdinalPosition that is not a drill row, which marks the
                // start of the block, or at the top of the grid.
                for (int i = row - 1; i > 0; i--)
                {
                    // Locate the start of block
                    if (currentLayout.SpreadMetaData.Rows[i - 1].EntityOrdinalPosition ==
                        currentLayout.SpreadMetaData.Rows[row - 1].EntityOrdinalPosition &&
                        !((currentLayout.SpreadMetaData.Rows[i - 1]) is DrillSpreadRowDescription)) break;

                    // Snake fill value cell with valid Guid only.                                 
                    if (currentLayout.SpreadMetaData.Cols[col - 1] is ValueSpreadColDescription)
                    {
                        // Both branches do the same scaling, but with saveUndoMode the emptiness
                        // and type tests read SpreadMetaData.Values at [i - 1, col], while the
                        // other branch reads ExcelValues() at [i, col].
                        if (saveUndoMode)
                        {
                            if (currentLayout.SpreadMetaData.Values[i - 1, col].ToString() != String.Empty)
                            {
                                if (currentLayout.SpreadMetaData.Values[i - 1, col] is Double)
                                {
                                    // Only cells whose stored value is a double are multiplied,
                                    // yet non-empty non-numeric cells are still recolored below.
                                    valueRange[i, col] = valueRange[i, col].Value2 * percentualvalue;
                                }

                                // Font.Color 0 is black; the fill is an Excel color value, which
                                // Excel encodes in BGR order.
                                if (!currentLayout.DisableFormatting)
                                {
                                    ((Range)valueRange[i, col]).Font.Color = 0;
                                    ((Range)valueRange[i, col]).Interior.Color = 0x99FFFF;
                                }
                            }
                        }
                        else
                        {
                            if (currentLayout.ExcelValues()[i, col].ToString() != String.Empty)
                            {
                                if (currentLayout.ExcelValues()[i, col] is Double)
                                {
                                    valueRange[i, col] = valueRange[i, col].Value2 * percentualvalue;
                                }

                                if (!currentLayout.DisableFormatting)
                                {
                                    ((Range)valueRange[i, col]).Font.Color = 0;
                                    ((Range)valueRange[i, col]).Interior.Color = 0x99FFFF;
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Any failure during the walk ends it and is shown in a localized message box, so
                // cells already scaled stay scaled.
                BoardUtilities.BoardMessageBox.Show(String.Format(Localize.Me("The method SplitSplatDataByRow failed. Error: {0}"), ex.ToString()),
                                Localize.Me("Excel Error"),
                                MessageBoxButton.OK,
                                MessageBoxImage.Hand,
                                false);
            }
        }

        // Split splat current column.
        public static void SplitSplatDataByColumn(Worksheet worksheet,
            ExcelLayoutContext currentLayout,
            Range Target,
            Double originalValue)
        {
            int row = Target.Row - currentLayout.NamedRange.Start.Row + 1;
            int col = Target.Column - currentLayout.NamedRange.Start.Col + 1;

            try
            {
                Range valueRange = worksheet.Cells.Range[worksheet.Cells[currentLayout.NamedRange.Start.Row, currentLayout.NamedRange.Start.Col],
                    worksheet.Cells[currentLayout.SpreadMetaData.Values.GetUpperBound(0) + currentLayout.NamedRange.Start.Row,
                currentLayout.SpreadMetaData.Values.GetUpperBound(1) + currentLayout.NamedRange.Start.Col]];

                // Grand-total columns go through SplitSplatColumnGrandTotal, which spreads across
                // the whole block. Other columns use SplitSplatColumnTotal, which stops at the
                // block's start.
                if (currentLayout.SpreadMetaData.Cols[col - 1] is GrandTotalSpreadColDescription)
                {
                    SplitSplatColumnGrandTotal(worksheet, currentLayout, row, col, valueRange, currentLayout.DisableFormatting, originalValue);
                }
                else
                {
                    SplitSplatColumnTotal(worksheet, currentLayout, row, col, valueRange, currentLayout.DisableFormatting, originalValue);
                }
            }
            catch (System.Exception ex)
            {
                BoardUtilities.BoardMessageBox.Show(String.Format(Localize.Me("The method SplitSplatDataByColumn failed. Error: {0}"), ex.ToString()),
                                Localize.Me("Excel Error"),
                                MessageBoxButton.OK,
                                MessageBoxImage.Hand,
                                false);
            }
        }

        /// <summary>
        /// Tests the column at 1-based sheet position j - 1 (Cols[j - 2]) against the target column
        /// col. It returns true when that column matches the target's entity position, LTVGtype and
        /// BlockID, or when it is a label column in the same block. Because &amp;&amp; binds
        /// tighter than ||, the label test stands on its own. Callers use a true result to mark a
        /// block boundary or a column to skip.
        /// </summary>
        public static Boolean CheckColumnType(ExcelSpreadMetaData sheetSpreadMetaData, int col, int j)
        {
            return (sheetSpreadMetaData.Cols[j - 2].EntityOrdinalPosition == sheetSpreadMetaData.Cols[col - 1].EntityOrdinalPosition
                    && sheetSpreadMetaData.Cols[j - 2].LTVGtype == sheetSpreadMetaData.Cols[col - 1].LTVGtype
                    && sheetSpreadMetaData.Cols[j - 2].BlockID == sheetSpreadMetaData.Cols[col - 1].BlockID)
                    || (sheetSpreadMetaData.Cols[j - 2]) is LabelSpreadColDescription
                    && sheetSpreadMetaData.Cols[j - 2].BlockID == sheetSpreadMetaData.Cols[col - 1].BlockID;
        }

        /// <summary>
        /// Scales cells to the left of the edited total column, within the same block. For a value
        /// or drill row, only the edited row is scaled. For a total or grand-total row, each
        /// column's cells above the edited row are scaled, back to the start of the row block.
        /// </summary>
        public static void SplitSplatColumnTotal(Worksheet worksheet,
                                                ExcelLayoutContext currentLayout,
                                                int rowExcel,
                                                int colExcel,
                                                Range r,
                                                Boolean disableFormatting,
                                                Double originalValue)
        {
            Double percentualvalue = PercentValueChangement(r,
                                currentLayout.SpreadMetaData,
                                rowExcel, colExcel,
                                originalValue);
            
            // The scan starts from an offset that grows with the number of column-axis entries in
            // the core layout. For example, colExcel 10 with a count of 2 gives j = 10, so the
            // first column examined is sheet column 9, just left of the target.
            for (int j = colExcel - 1 + (currentLayout.SpreadMetaData.Layout.Layout.CoreLayout.ByColIdx.Count - 1); j > 1; j--)
            {
                // Reaching a matching or label column of the block ends the scan normally.
                // Reaching a grand-total column leaves the method at once.
                if (CheckColumnType(currentLayout.SpreadMetaData, colExcel, j)) break; // Start drawing a new entity.
                else if ((currentLayout.SpreadMetaData.Cols[j - 2]) is GrandTotalSpreadColDescription) return;

                // Snake fill value cell with valid Guid only.
                if (((currentLayout.SpreadMetaData.Rows[rowExcel - 1]) is ValueSpreadRowDescription)
                    || ((currentLayout.SpreadMetaData.Rows[rowExcel - 1]) is DrillSpreadRowDescription))
                {
                    if (currentLayout.SpreadMetaData.Cols[j - 2].BlockID == currentLayout.SpreadMetaData.Cols[colExcel - 1].BlockID)
                    {
                        // Empty cells are skipped so that blanks do not become numeric results of
                        // the multiplication.
                        if (currentLayout.ExcelValues()[rowExcel, j - 1].ToString() == String.Empty) continue;
                        r[rowExcel, j - 1] = r[rowExcel, j - 1].Value2 * percentualvalue;
                        if (!disableFormatting)
                        {
                            ((Range)r[rowExcel, j - 1]).Font.Color = 0;
                            ((Range)r[rowExcel, j - 1]).Interior.Color = 0x99FFFF;
                        }
                    }
                }

                // Snake fill total cell with valid Guid only.
                if (((currentLayout.SpreadMetaData.Rows[rowExcel - 1]) is TotalSpreadRowDescription)
                    || (currentLayout.SpreadMetaData.Rows[rowExcel - 1] is GrandTotalSpreadRowDescription))
                {
                    // For total rows, the detail values sit in the rows above, so each qualifying
                    // column is scaled over those rows rather than on the edited row.
                    if (currentLayout.SpreadMetaData.Cols[j - 2].BlockID == currentLayout.SpreadMetaData.Cols[colExcel - 1].BlockID)
                    {
                        // Locate the start.
                        for (int i = rowExcel - 1; i > 0; i--)
                        {
                            // Locate the start of block
                            if (currentLayout.SpreadMetaData.Rows[i - 1].EntityOrdinalPosition ==
                                currentLayout.SpreadMetaData.Rows[rowExcel - 1].EntityOrdinalPosition &&
                                !(currentLayout.SpreadMetaData.Rows[i - 1] is DrillSpreadRowDescription)) break;

                            // Unlike the row routine, there is no double check here; every
                            // non-empty cell in the block is multiplied.
                            if (currentLayout.ExcelValues()[i, j - 1].ToString() != String.Empty)
                            {
                                r[i, j - 1] = r[i, j - 1].Value2 * percentualvalue;

                                if (!disableFormatting)
                                {
                                    ((Range)r[i, j - 1]).Font.Color = 0;
                                    ((Range)r[i, j - 1]).Interior.Color = 0x99FFFF;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Passes the target column's BlockID on, so that SplitCellValueByColumn can limit
        /// value-row scaling to that block.
        /// </summary>
        public static void SplitSplatColumnGrandTotal(Worksheet worksheet,
                                                        ExcelLayoutContext currentLayout,
                                                        int row,
                                                        int col,
                                                        Range r,
                                                        Boolean disableFormatting,
                                                        Double originalValue)
        {
            Guid blockID = currentLayout.SpreadMetaData.Cols[col - 1].BlockID;

            SplitCellValueByColumn(worksheet, currentLayout, row, col, r, blockID, disableFormatting, originalValue);
        }

        /// <summary>
        /// Scales the whole block for an edited grand-total column. It scans every column of the
        /// range from right to left, without stopping at block boundaries, so that members on both
        /// sides of the target are reached.
        /// </summary>
        public static void SplitCellValueByColumn(Worksheet worksheet,
                                                    ExcelLayoutContext currentLayout,
                                                    int rowExcel,
                                                    int colExcel,
                                                    Range r,
                                                    Guid blockID,
                                                    Boolean disableFormatting,
                                                    Double originalValue)
        {
            Double percentualvalue = PercentValueChangement(r,
                                                            currentLayout.SpreadMetaData,
                                                            rowExcel, colExcel,
                                                            originalValue);

            // j - 1 runs from the last column of the range down to column 1, and Cols[j - 2]
            // describes that column.
            for (int j = currentLayout.SpreadMetaData.Values.GetUpperBound(1) + 1; j > 1; j--)
            {
                if (((currentLayout.SpreadMetaData.Rows[rowExcel - 1]) is TotalSpreadRowDescription)
                    || (currentLayout.SpreadMetaData.Rows[rowExcel - 1] is GrandTotalSpreadRowDescription))
                {
                    // Label columns carry no values and are left out, while every other column of
                    // the target's block is walked upward.
                    if (currentLayout.SpreadMetaData.Cols[j - 2].BlockID == currentLayout.SpreadMetaData.Cols[colExcel - 1].BlockID &&
                        !(currentLayout.SpreadMetaData.Cols[j - 2] is LabelSpreadColDescription))
                    {
                        // Locate the start.
                        for (int i = rowExcel - 1; i > 0; i--)
                        {
                            // Locate the start of block.
                            if (currentLayout.SpreadMetaData.Rows[i - 1].EntityOrdinalPosition ==
                                currentLayout.SpreadMetaData.Rows[rowExcel - 1].EntityOrdinalPosition &&
                                !(currentLayout.SpreadMetaData.Rows[i - 1] is DrillSpreadRowDescription)) break;

                            // Rows with the target's own entity position are left out, which drops
                            // drill rows at the target's level that the break does not stop at.
                            // Label rows are left out as well.
                            if (currentLayout.ExcelValues()[i, j - 1].ToString() != String.Empty &&
                                currentLayout.SpreadMetaData.Rows[i - 1].EntityOrdinalPosition != currentLayout.SpreadMetaData.Rows[rowExcel - 1].EntityOrdinalPosition &&
                                !(currentLayout.SpreadMetaData.Rows[i - 1] is LabelSpreadRowDescription))
                            {
                                // A cell is multiplied only if the same row has a value in the
                                // edited grand-total column. Cells without one are still recolored
                                // below.
                                if (currentLayout.ExcelValues()[i, colExcel].ToString() != String.Empty)
                                {
                                    r[i, j - 1] = r[i, j - 1].Value2 * percentualvalue;
                                }
                                if (!disableFormatting)
                                {
                                    ((Range)r[i, j - 1]).Font.Color = 0;
                                    ((Range)r[i, j - 1]).Interior.Color = 0x99FFFF;
                                }
                            }
                        }
                    }
                }
                else if (!CheckColumnType(currentLayout.SpreadMetaData, colExcel, j))
                {
                    // Snake fill value cell with valid Guid only.
                    if ((currentLayout.SpreadMetaData.Rows[rowExcel - 1] is ValueSpreadRowDescription)
                        || (currentLayout.SpreadMetaData.Rows[rowExcel - 1] is DrillSpreadRowDescription))
                    {
                        // For value or drill rows, CheckColumnType here skips the matching
                        // columns, including the target column itself, instead of ending the scan.
                        // The remaining non-empty cells of the same block in the edited row are
                        // then scaled.
                        if (currentLayout.SpreadMetaData.Cols[j - 2].BlockID == blockID
                            && currentLayout.ExcelValues()[rowExcel, j - 1].ToString() != String.Empty)
                        {
                            r[rowExcel, j - 1] = r[rowExcel, j - 1].Value2 * percentualvalue;
                            if (!disableFormatting)
                            {
                                ((Range)r[rowExcel, j - 1]).Font.Color = 0;
                                ((Range)r[rowExcel, j - 1]).Interior.Color = 0x99FFFF;
                            }
                        }
                    }
                }
            }
        }
    }
}
