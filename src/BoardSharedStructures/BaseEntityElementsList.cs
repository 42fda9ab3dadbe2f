using System;
using System.Collections.Generic;
using System.Linq;
using BoardUtilities;

namespace BoardSharedStructures
{
    /// <summary>
    /// The members of an entity, fetched the first time they are read.
    /// </summary>
    [Serializable]
    public abstract class BaseEntityElementsList
    {
        private List<Element> _elements;

        protected BaseEntityElementsList()
        {
        }

        protected BaseEntityElementsList(Entity entity, string dbName, string filter, SearchOption searchOption)
        {
            Entity = entity;
            DBName = dbName;
            Filter = filter;
            SearchOption = searchOption;
        }

        public Entity Entity { get; set; }
        public string DBName { get; set; }

        /// <summary>
        /// The text the members of a non-cached entity are searched with; null fetches none.
        /// </summary>
        public string Filter { get; set; }

        public SearchOption SearchOption { get; set; }
        public ClientFilters ClientFilters { get; set; }
        public DataDictionary DataDictionary { get; set; }

        /// <summary>
        /// The most members fetched at once for an entity the client does not cache.
        /// </summary>
        public int MaxNonCachedElements
        {
            get { return 1000; }
        }

        public List<Element> Elements
        {
            get { return _elements ?? (_elements = GetElements()); }
        }

        /// <summary>
        /// The member with that index, or null when the list does not hold it.
        /// </summary>
        public Element GetElement(int idx)
        {
            return Elements == null ? null : Elements.FirstOrDefault(e => e.Idx == idx);
        }

        /// <summary>
        /// The member with that code, or null when the list does not hold it.
        /// </summary>
        public Element GetElementByCode(string code)
        {
            return Elements == null ? null : Elements.FirstOrDefault(e => e.Code == code);
        }

        /// <summary>
        /// The members of the list that the server's filter leaves active.
        /// </summary>
        public List<Element> GetActiveElements(FilterParams filterParams)
        {
            return filterParams.GetActiveElements(Elements ?? new List<Element>());
        }

        protected abstract List<Element> GetElements();
    }
}
