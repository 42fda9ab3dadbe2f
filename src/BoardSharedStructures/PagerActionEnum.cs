namespace BoardSharedStructures
{
    /// <summary>
    /// What the user did on a pager.
    /// </summary>
    public enum PagerActionEnum
    {
        None,
        UseSelection
    }
}
