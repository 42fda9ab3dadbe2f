using BoardUtilities;

namespace BoardSharedStructures
{
    /// <summary>
    /// Which members of a selection a Selection_Ex text shows.
    /// </summary>
    public enum IntervalTypes
    {
        [BoardString(", ")]
        All,
        [BoardString(", ")]
        First,
        [BoardString(", ")]
        Last
    }
}
