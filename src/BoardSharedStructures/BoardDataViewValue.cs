namespace BoardSharedStructures
{
    /// <summary>
    /// A cell of a data view, by its row and column position.
    /// </summary>
    public class BoardDataViewValue
    {
        /// <summary>
        /// Together with ColumnPosition, places this value in the data view's grid.
        /// </summary>
        public int RowPosition { get; set; }
        public int ColumnPosition { get; set; }

        /// <summary>
        /// The value as the server sent it (a list of BLOBType for a BLOB cube).
        /// </summary>
        public object OriginalValue { get; set; }

        /// <summary>
        /// The value to show, before formatting.
        /// </summary>
        public object UnformattedValue { get; set; }
    }
}
