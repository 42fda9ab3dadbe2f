namespace BoardClientLibrary
{
    /// <summary>
    /// A pager: it shows one member of an entity at a time.
    /// </summary>
    public interface IPagerControl
    {
        string GetDatabase();
        int GetEntityIdx();

        /// <summary>
        /// The member the pager shows when the screen opens.
        /// </summary>
        int GetInitialSelectedElementIdx();
    }
}
