namespace BoardClientLibrary
{
    /// <summary>
    /// The formats a screen or a control can be saved to as a picture.
    /// </summary>
    public enum ExportImageFormat
    {
        BMP,
        JPEG,
        PNG
    }
}
