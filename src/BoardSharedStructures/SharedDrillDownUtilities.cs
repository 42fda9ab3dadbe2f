using System;
using System.Collections.Generic;

namespace BoardSharedStructures
{
    /// <summary>
    /// The members a drill-down from a cell of a layout result starts from.
    /// </summary>
    public static class SharedDrillDownUtilities
    {
        /// <summary>
        /// The member of each entity by column of the selected column (its totals left out).
        /// </summary>
        public static List<LayoutEntityByPage> GetDrillDownListForColumn(SpreadColAttribute selectedColumn, Func<int, SpreadColAttribute> columnGetter, int columnCount, Func<object, bool> isSameType, Func<object, bool> isSameBlock, List<int> byColIdx, CoreLayout layout)
        {
            return GetDrillDownList(selectedColumn == null ? null : selectedColumn.ElementsIdx, byColIdx);
        }

        /// <summary>
        /// The member of each entity by row of the selected row (its totals left out).
        /// </summary>
        public static List<LayoutEntityByPage> GetDrillDownList(SpreadRowAttribute selectedRow, bool notMaster, Func<int, SpreadRowAttribute> rowGetter, List<int> byRowIdx)
        {
            return GetDrillDownList(selectedRow == null ? null : selectedRow.ElementsIdx, byRowIdx);
        }

        private static List<LayoutEntityByPage> GetDrillDownList(List<int> elementsIdx, List<int> entitiesIdx)
        {
            var result = new List<LayoutEntityByPage>();
            for (int i = 0; elementsIdx != null && i < elementsIdx.Count && i < entitiesIdx.Count; i++)
            {
                if (elementsIdx[i] > 0)
                {
                    result.Add(new LayoutEntityByPage { EntityIdx = entitiesIdx[i], CurrentElementIdx = elementsIdx[i] });
                }
            }
            return result;
        }
    }
}
