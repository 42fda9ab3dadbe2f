using System;

namespace BoardSharedStructures
{
    /// <summary>
    /// A block that shows a cube.
    /// </summary>
    [Serializable]
    public class InfocubeBlock : Block
    {
        private string _cubeName;

        public Cube Cube { get; set; }

        public string CubeName
        {
            get { return _cubeName ?? string.Empty; }
            set { _cubeName = value; }
        }

        /// <summary>
        /// The rule applied to the cube; 0 for none.
        /// </summary>
        public int RuleIdx { get; set; }
    }
}
