using BoardSharedStructures;

namespace BoardClientLibrary
{
    /// <summary>
    /// A screen control that shows a layout.
    /// </summary>
    public interface IBoardToolboxControlWithLayout
    {
        Layout Layout { get; }

        /// <summary>
        /// The container of tuners the control lies in; null when it lies in none.
        /// </summary>
        BoardUtilities.IATOContainer GetMyATOContainer();
    }
}
