namespace BoardSharedStructures
{
    /// <summary>
    /// The kind of a column of a layout result: line, total, value, group, or the main value.
    /// </summary>
    public enum LTVGenum
    {
        L,
        T,
        V,
        G,
        M,

        /// <summary>
        /// A row of a member (not a total or a heading).
        /// </summary>
        CLCntElem
    }
}
