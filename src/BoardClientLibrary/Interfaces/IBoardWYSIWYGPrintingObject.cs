namespace BoardClientLibrary
{
    /// <summary>
    /// A control that is printed as it is shown, and is laid out again before it is printed.
    /// </summary>
    public interface IBoardWYSIWYGPrintingObject
    {
        bool GetWYSIWYGPrinting();
    }
}
