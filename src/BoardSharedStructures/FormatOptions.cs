namespace BoardSharedStructures
{
    /// <summary>
    /// Which formats a layout brings into the Excel cells it fills.
    /// </summary>
    public enum FormatOptions
    {
        /// <summary>
        /// Implicit values: None is 0, Board is 1; reordering renumbers them.
        /// </summary>
        None,
        Board
    }
}
