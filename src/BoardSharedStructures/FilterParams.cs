using System;
using System.Collections.Generic;
using System.Linq;

namespace BoardSharedStructures
{
    /// <summary>
    /// The server's answer for one entity: the members left active by the filters and the member a pager shows.
    /// </summary>
    [Serializable]
    public class FilterParams
    {
        private HashSet<int> _activeElements = new HashSet<int>();

        public int EntityIdx { get; set; }

        /// <summary>
        /// The member the pager shows; 0 for "All".
        /// </summary>
        public int PagerElementIdx { get; set; }

        public HashSet<int> ActiveElements
        {
            get { return _activeElements; }
            set { _activeElements = value; }
        }

        /// <summary>
        /// The members of the list that are active; null when the list is null.
        /// </summary>
        public List<Element> GetActiveElements(List<Element> elements)
        {
            return elements == null ? null : elements.Where(e => _activeElements.Contains(e.Idx)).ToList();
        }
    }
}
