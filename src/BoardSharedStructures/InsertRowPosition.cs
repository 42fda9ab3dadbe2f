namespace BoardSharedStructures
{
    /// <summary>
    /// Where a new row is inserted in a data entry grid.
    /// </summary>
    public enum InsertRowPosition
    {
        /// <summary>
        /// Implicit values: Beginning 0, End 1, NearInsertedRow 2; reordering renumbers them.
        /// </summary>
        Beginning,
        End,
        NearInsertedRow
    }
}
