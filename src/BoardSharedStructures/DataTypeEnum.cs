namespace BoardSharedStructures
{
    /// <summary>
    /// The data type of a cube; the BLOB types hold files.
    /// </summary>
    public enum DataTypeEnum
    {
        Numeric,
        MXC,
        RichText,
        Picture,
        Html,
        Pdf,
        Audio,
        Flash,
        Video
    }
}
