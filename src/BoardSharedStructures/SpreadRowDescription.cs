using System;
using System.Collections.Generic;

namespace BoardSharedStructures
{
    /// <summary>
    /// A row of a layout in an Excel sheet: the position of the row entity it details (-1 for headings and grand totals)
    /// and its member of each entity by row (0 where it totals the entity).
    /// </summary>
    [Serializable]
    public class SpreadRowDescription
    {
        private List<int> _elementsIdx;

        public int EntityOrdinalPosition { get; set; }

        public List<int> ElementsIdx
        {
            get { return _elementsIdx ?? (_elementsIdx = new List<int>()); }
            set { _elementsIdx = value; }
        }
    }

    /// <summary>
    /// A heading row.
    /// </summary>
    [Serializable]
    public class LabelSpreadRowDescription : SpreadRowDescription
    {
    }

    /// <summary>
    /// A row of values of the layout's members by row.
    /// </summary>
    [Serializable]
    public class ValueSpreadRowDescription : SpreadRowDescription
    {
    }

    /// <summary>
    /// A row totalling the members of an inner row entity.
    /// </summary>
    [Serializable]
    public class TotalSpreadRowDescription : SpreadRowDescription
    {
    }

    /// <summary>
    /// The row totalling all the rows.
    /// </summary>
    [Serializable]
    public class GrandTotalSpreadRowDescription : SpreadRowDescription
    {
    }

    /// <summary>
    /// A row of a drill-down: its level (1 under a row of the layout), the drill's layout with the 1-based row drilled
    /// from as its ID, and its place in the drill's values (headings counted).
    /// </summary>
    [Serializable]
    public class DrillSpreadRowDescription : SpreadRowDescription
    {
        public int DrillLevel { get; set; }
        public GuidLayout GuidLayout { get; set; }
        public int OriginalPosition { get; set; }
    }
}
