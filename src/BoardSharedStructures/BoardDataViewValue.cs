namespace BoardSharedStructures
{
    /// <summary>
    /// A cell of a data view, by its row and column position.
    /// </summary>
    public class BoardDataViewValue
    {
        public int RowPosition { get; set; }
        public int ColumnPosition { get; set; }
    }
}
