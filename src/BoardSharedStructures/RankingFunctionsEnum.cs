namespace BoardSharedStructures
{
    /// <summary>
    /// What a ranking block ranks by.
    /// </summary>
    public enum RankingFunctionsEnum
    {
        Column,
        Row
    }
}
