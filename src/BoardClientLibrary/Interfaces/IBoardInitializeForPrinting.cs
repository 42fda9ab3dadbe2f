namespace BoardClientLibrary
{
    /// <summary>
    /// A control that prepares its content before each page of a print is made.
    /// </summary>
    public interface IBoardInitializeForPrinting
    {
        void InitializeContentForPrinting();
    }
}
