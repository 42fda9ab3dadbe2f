using System;

namespace BoardSharedStructures
{
    /// <summary>
    /// A block that ranks the values of another.
    /// </summary>
    [Serializable]
    public class RankingBlock : Block
    {
        public override BlockTypes BlockType
        {
            get { return BlockTypes.Ranking; }
        }

        public RankingFunctionsEnum RankingFunction { get; set; }
    }
}
