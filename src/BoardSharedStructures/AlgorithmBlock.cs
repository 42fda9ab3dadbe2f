using System;

namespace BoardSharedStructures
{
    /// <summary>
    /// A block computed from the other blocks by their letters.
    /// </summary>
    [Serializable]
    public class AlgorithmBlock : Block
    {
        private string _reverseAlgorithm;

        public override BlockTypes BlockType
        {
            get { return BlockTypes.Algorithm; }
        }

        public string Algorithm { get; set; }

        /// <summary>
        /// The assignment ("a=b*2") that data entry on the block writes back.
        /// </summary>
        public string ReverseAlgorithm
        {
            get { return _reverseAlgorithm ?? string.Empty; }
            set { _reverseAlgorithm = value; }
        }

        /// <summary>
        /// The kind of algorithm; 3 cannot be edited.
        /// </summary>
        public int AlgorithmType { get; set; }

        public AlgoTypeEnum AlgoType { get; set; }
    }
}
