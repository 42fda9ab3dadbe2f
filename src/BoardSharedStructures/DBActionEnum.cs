namespace BoardSharedStructures
{
    /// <summary>
    /// A change to the members of an entity.
    /// </summary>
    public enum DBActionEnum
    {
        Insert,
        Delete,
        Update
    }
}
