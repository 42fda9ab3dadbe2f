using BoardSharedStructures;

namespace BoardClientLibrary
{
    /// <summary>
    /// A screen control that shows a layout.
    /// </summary>
    public interface IBoardToolboxControlWithLayout
    {
        Layout Layout { get; }

        System.Guid ID { get; }

        /// <summary>
        /// The last result of the layout.
        /// </summary>
        LayoutResponse Result { get; }

        /// <summary>
        /// The selection of one of its rows that the control hands to the screen; null for none.
        /// </summary>
        MasterSelection MasterSelection { get; set; }

        bool IsLayoutRendered { get; set; }

        /// <summary>
        /// False when the layout could not be shown (e.g. it went beyond the row limit).
        /// </summary>
        bool IsEnabled { get; }

        /// <summary>
        /// The container of tuners the control lies in; null when it lies in none.
        /// </summary>
        BoardUtilities.IATOContainer GetMyATOContainer();
    }
}
