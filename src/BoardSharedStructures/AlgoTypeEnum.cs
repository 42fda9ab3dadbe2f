namespace BoardSharedStructures
{
    /// <summary>
    /// What an algorithm block shows.
    /// </summary>
    public enum AlgoTypeEnum
    {
        Standard,
        Picture
    }
}
