using System;

namespace BoardSharedStructures
{
    /// <summary>
    /// The layout of a control that shows one value, with an optional parameter cube (an action: a URL, a screen or a procedure).
    /// </summary>
    [Serializable]
    public class ValueControlLayout : Layout
    {
        public Guid ValueCubeId { get; set; }
        public Guid LayoutParameterCubeId { get; set; }

        public Block ValueCube
        {
            get { return GetBlock(ValueCubeId); }
        }

        public Block LayoutParameterCube
        {
            get { return GetBlock(LayoutParameterCubeId); }
        }

        private Block GetBlock(Guid id)
        {
            Block block;
            return CoreLayout.Blocks.TryGetValue(id, out block) ? block : null;
        }
    }
}
