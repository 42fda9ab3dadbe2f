namespace BoardSharedStructures
{
    /// <summary>
    /// The period a dynamic time pager follows.
    /// </summary>
    public enum DynabarPeriodOptionsEnum
    {
        None
    }
}
