using System;
using System.Collections.Generic;

namespace BoardSharedStructures
{
    /// <summary>
    /// A column of a layout result: its block, its kind, its place in the values and its member of each entity by column.
    /// </summary>
    [Serializable]
    public class SpreadColAttribute
    {
        private List<int> _elementsIdx;

        public LTVGenum LTVGtype { get; set; }
        public Guid BlockID { get; set; }
        public int ColInValues { get; set; }

        /// <summary>
        /// The member of each entity by column, in their order; 0 where the column totals the entity.
        /// </summary>
        public List<int> ElementsIdx
        {
            get { return _elementsIdx ?? (_elementsIdx = new List<int>()); }
            set { _elementsIdx = value; }
        }
    }
}
