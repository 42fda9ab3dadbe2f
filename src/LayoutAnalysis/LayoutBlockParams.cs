namespace LayoutAnalysis
{
    /// <summary>
    /// What the analysis of a layout found for one of its blocks.
    /// </summary>
    public class LayoutBlockParams
    {
        /// <summary>
        /// True when a cell of the block adds up several cells of its cube (a logic view), so data entry on it must split the value;
        /// null for a block without a cube.
        /// </summary>
        public bool? Logic { get; set; }
    }
}
