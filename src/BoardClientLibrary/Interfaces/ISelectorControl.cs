namespace BoardClientLibrary
{
    /// <summary>
    /// A screen control that selects members of a database.
    /// </summary>
    public interface ISelectorControl
    {
        string SelectedDatabase { get; }
    }
}
