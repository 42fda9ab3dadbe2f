namespace BoardBaseClasses
{
    /// <summary>
    /// Content that knows the host it runs in.
    /// </summary>
    public interface IBoardBaseWindow
    {
        /// <summary>
        /// True when the content runs inside the Office add-in rather than the Board client.
        /// </summary>
        bool IsOfficeAddIn { get; }
    }
}
