namespace BoardSharedStructures
{
    /// <summary>
    /// The time function of a block.
    /// </summary>
    public enum BlockFunction
    {
        /// <summary>
        /// None is the first member, so a default BlockFunction is None.
        /// </summary>
        None,
        YearToDate
    }
}
