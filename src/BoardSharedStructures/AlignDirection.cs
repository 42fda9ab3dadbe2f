namespace BoardSharedStructures
{
    /// <summary>
    /// How the blocks of a layout are laid out.
    /// </summary>
    public enum AlignDirection
    {
        Horizontal,
        Vertical
    }
}
