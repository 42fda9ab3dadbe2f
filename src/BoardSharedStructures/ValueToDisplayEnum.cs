namespace BoardSharedStructures
{
    /// <summary>
    /// Which cube of a layout a value is read from.
    /// </summary>
    public enum ValueToDisplayEnum
    {
        Value,
        LayoutParameter,
        Visibility,
        Opacity,
        Enabled
    }
}
