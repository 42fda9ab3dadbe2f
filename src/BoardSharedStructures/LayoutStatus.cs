namespace BoardSharedStructures
{
    /// <summary>
    /// The stop light of a layout.
    /// </summary>
    public enum LayoutStatus
    {
        Locked,
        HasWarnings,
        Executable
    }
}
