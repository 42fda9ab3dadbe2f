namespace BoardSharedStructures
{
    /// <summary>
    /// How the members of an entity are shown.
    /// </summary>
    public enum DisplayEnum
    {
        Code,
        Description,
        CodeAndDescription
    }
}
