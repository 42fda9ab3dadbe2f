namespace BoardSharedStructures
{
    /// <summary>
    /// The kind of a block.
    /// </summary>
    public enum BlockTypes
    {
        /// <summary>
        /// Cube is the first member, so a default BlockTypes is Cube.
        /// </summary>
        Cube,
        Entity,
        Algorithm,
        Expression,
        Ranking
    }
}
