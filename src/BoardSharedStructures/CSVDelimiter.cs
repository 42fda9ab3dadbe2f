namespace BoardSharedStructures
{
    /// <summary>
    /// The delimiter of a CSV file.
    /// </summary>
    public enum CSVDelimiter
    {
        Tab,
        Coma,
        Semicolon,
        Vertical,
        Cautious,
        Curled
    }
}
