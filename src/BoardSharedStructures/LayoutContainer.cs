namespace BoardSharedStructures
{
    /// <summary>
    /// The stop light of a layout with the message that explains it.
    /// </summary>
    public class LayoutContainer
    {
        public LayoutContainer(LayoutStatus status, string message)
        {
            Status = status;
            Message = message;
        }

        public LayoutStatus Status { get; private set; }
        public string Message { get; private set; }
    }
}
