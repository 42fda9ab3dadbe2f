namespace BoardClientLibrary
{
    /// <summary>
    /// A control that shows values of a layout, and is printed as a table.
    /// </summary>
    public interface IBoardValueOwner
    {
    }
}
