using System;

namespace BoardSharedStructures
{
    /// <summary>
    /// A block that shows an expression of the database.
    /// </summary>
    [Serializable]
    public class ExpressionBlock : Block
    {
        public override BlockTypes BlockType
        {
            get { return BlockTypes.Expression; }
        }

        public string Expression { get; set; }
    }
}
