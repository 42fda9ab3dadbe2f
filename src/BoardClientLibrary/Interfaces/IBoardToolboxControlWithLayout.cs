using BoardSharedStructures;

namespace BoardClientLibrary
{
    /// <summary>
    /// A screen control that shows a layout.
    /// </summary>
    public interface IBoardToolboxControlWithLayout
    {
        Layout Layout { get; }
    }
}
