namespace BoardSharedStructures
{
    public enum UserSelectionMode
    {
        Include,

        /// <summary>
        /// The members listed (the name the print managers use for Include).
        /// </summary>
        Values = Include,
        Sel,
        ID
    }
}
