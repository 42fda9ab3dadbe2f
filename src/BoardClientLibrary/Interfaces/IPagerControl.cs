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

        /// <summary>
        /// How many members the pager goes through, and the position of the one it shows.
        /// </summary>
        int ElementsCount { get; }
        int CurrentPosition { get; }

        /// <summary>
        /// Shows the first (next) member; the screen is rendered again for it.
        /// </summary>
        void MoveToFirst();
        void MoveToNextElement();
    }
}
