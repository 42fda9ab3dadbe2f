namespace BoardUtilities
{
    /// <summary>
    /// How a text filter is matched against the members of an entity.
    /// </summary>
    public enum SearchOption
    {
        Contains
    }
}
