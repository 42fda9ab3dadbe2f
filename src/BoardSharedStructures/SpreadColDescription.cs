using System;

namespace BoardSharedStructures
{
    /// <summary>
    /// A column of a layout in an Excel sheet: its block (Guid.Empty for a label column), its 1-based column in the
    /// layout's cells, the position of the column entity it details and its kind.
    /// </summary>
    [Serializable]
    public class SpreadColDescription
    {
        public Guid BlockID { get; set; }
        public int SpreadCol { get; set; }
        public int EntityOrdinalPosition { get; set; }
        public LTVGenum LTVGtype { get; set; }
    }

    /// <summary>
    /// A column of the members by row.
    /// </summary>
    [Serializable]
    public class LabelSpreadColDescription : SpreadColDescription
    {
    }

    /// <summary>
    /// A column of values of a block; EntityIdx and ElementIdx give its member by column (0 when the layout has none).
    /// </summary>
    [Serializable]
    public class ValueSpreadColDescription : SpreadColDescription
    {
        public int EntityIdx { get; set; }
        public int ElementIdx { get; set; }
    }

    /// <summary>
    /// A column totalling the members of an inner column entity.
    /// </summary>
    [Serializable]
    public class TotalSpreadColDescription : SpreadColDescription
    {
    }

    /// <summary>
    /// The column totalling all the columns of a block.
    /// </summary>
    [Serializable]
    public class GrandTotalSpreadColDescription : SpreadColDescription
    {
    }
}
