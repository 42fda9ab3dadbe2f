namespace BoardSharedStructures
{
    /// <summary>
    /// How a screen is scaled to a display of another size.
    /// </summary>
    public enum AdjustRatioStrategy
    {
        DoNotAdjust,
        WiderView,
        HigherView,
        DoNotConserveRatio
    }
}
