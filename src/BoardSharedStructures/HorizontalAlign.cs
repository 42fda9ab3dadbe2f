namespace BoardSharedStructures
{
    /// <summary>
    /// The horizontal alignment of a text.
    /// </summary>
    public enum HorizontalAlign
    {
        /// <summary>
        /// Implicit values: Left 0, Center 1, Right 2; reordering renumbers them.
        /// </summary>
        Left,
        Center,
        Right
    }
}
