namespace BoardSharedStructures
{
    /// <summary>
    /// What a Selection_Ex text shows of each member; None follows the entity.
    /// </summary>
    public enum CodeDesc
    {
        None,
        Code,
        Desc,
        CodeDesc
    }
}
