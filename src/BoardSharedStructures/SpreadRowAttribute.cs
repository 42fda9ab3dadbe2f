using System;
using System.Collections.Generic;

namespace BoardSharedStructures
{
    /// <summary>
    /// A row of a layout result: its member of each entity by row.
    /// </summary>
    [Serializable]
    public class SpreadRowAttribute
    {
        private List<int> _elementsIdx;

        /// <summary>
        /// The kind of the row: CLCntElem for the row of a member.
        /// </summary>
        public LTVGenum LTVGtype { get; set; }

        /// <summary>
        /// The member of each entity by row, in their order; 0 where the row totals the entity.
        /// </summary>
        public List<int> ElementsIdx
        {
            get { return _elementsIdx ?? (_elementsIdx = new List<int>()); }
            set { _elementsIdx = value; }
        }
    }
}
