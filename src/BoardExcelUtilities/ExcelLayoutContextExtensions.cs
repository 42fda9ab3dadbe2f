using System.Collections.Generic;
using System.Runtime.CompilerServices;
using BoardSharedStructures;
using Microsoft.Office.Interop.Excel;

namespace BoardExcelUtilities
{
    public static class ExcelLayoutContextExtensions
    {
        private static readonly ConditionalWeakTable<_Workbook, List<ExcelLayoutContext>> s_contexts = new ConditionalWeakTable<_Workbook, List<ExcelLayoutContext>>();

        /// <summary>
        /// A layout put into a sheet of a workbook from the cell start; the workbook keeps it until SaveAll.
        /// </summary>
        public static ExcelLayoutContext CreateNew(IntPoint start, Worksheet worksheet, string databaseName, ExcelSpreadMetaData spreadMetaData,
            bool pivotTableMode, bool wrapTextColumns, bool wrapHeaders, bool useExcelFormulas, _Workbook workbook)
        {
            var context = new ExcelLayoutContext
            {
                Sheet = worksheet,
                SpreadMetaData = spreadMetaData,
                NamedRange = new NamedRange { WorksheetName = worksheet.Name, Start = start, Size = new IntPoint(0, 0) },
                DatabaseName = databaseName,
                PivotTableMode = pivotTableMode,
                WrapTextColunms = wrapTextColumns,
                WrapHeaders = wrapHeaders,
                UseExcelFormulas = useExcelFormulas,
                AreTotalsValid = true
            };
            s_contexts.GetOrCreateValue(workbook).Add(context);
            return context;
        }

        public static Worksheet Worksheet(this ExcelLayoutContext context)
        {
            return context.Sheet;
        }

        /// <summary>
        /// The cells the layout takes (at least its top-left cell).
        /// </summary>
        public static Range Range(this ExcelLayoutContext context)
        {
            Worksheet sheet = context.Worksheet();
            IntPoint start = context.NamedRange.Start;
            return sheet.Range[sheet.Cells[start.Row, start.Col],
                sheet.Cells[start.Row + System.Math.Max(context.NamedRange.Size.Row, 1) - 1, start.Col + System.Math.Max(context.NamedRange.Size.Col, 1) - 1]];
        }

        /// <summary>
        /// The values now in the layout's cells, 1-based, an empty cell read as an empty string as the layout wrote it.
        /// </summary>
        public static object[,] ExcelValues(this ExcelLayoutContext context)
        {
            object value = context.Range().Value2;
            object[,] values = value as object[,];
            if (values == null)
            {
                values = (object[,])System.Array.CreateInstance(typeof(object), new[] { 1, 1 }, new[] { 1, 1 });
                values[1, 1] = value;
            }
            for (int r = 1; r <= values.GetLength(0); r++)
            {
                for (int c = 1; c <= values.GetLength(1); c++)
                {
                    values[r, c] = values[r, c] ?? string.Empty;
                }
            }
            return values;
        }

        public static void AutoFit(ExcelLayoutContext context, _Workbook workbook)
        {
            context.Range().EntireColumn.AutoFit();
        }

        /// <summary>
        /// Names the layout's cells in its sheet ("Board_" and the sheet's name), in place of the name they had.
        /// </summary>
        public static void UpdateNamedRange(ExcelLayoutContext context, _Workbook workbook)
        {
            Worksheet sheet = context.Worksheet();
            context.NamedRange.WorksheetName = sheet.Name;
            string name = "Board_" + sheet.Name.Replace(' ', '_');
            foreach (Name existing in sheet.Names)
            {
                if (existing.Name == name)
                {
                    existing.Delete();
                }
            }
            sheet.Names.Add(name, context.Range());
        }

        /// <summary>
        /// Keeps the run of each layout of the workbook in its sheet.
        /// </summary>
        public static void SaveAll(_Workbook workbook)
        {
            List<ExcelLayoutContext> contexts;
            if (s_contexts.TryGetValue(workbook, out contexts))
            {
                foreach (ExcelLayoutContext context in contexts)
                {
                    ExcelUtilities.SetWorksheetPropertyBinary(ExcelSharedUtilities.LAYOUT_METADATA, context.Worksheet(), context.SpreadMetaData);
                }
            }
        }
    }
}
