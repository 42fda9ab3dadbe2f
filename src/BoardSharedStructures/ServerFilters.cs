using System;
using System.Collections.Generic;
using System.Linq;
using BoardUtilities;

namespace BoardSharedStructures
{
    /// <summary>
    /// The filters as the server resolved them, per database name.
    /// </summary>
    [Serializable]
    public class ServerFilters
    {
        private GenericSerializableHashtable<string, List<FilterParams>> _selections = new GenericSerializableHashtable<string, List<FilterParams>>();
        private GenericSerializableHashtable<string, List<FilterParams>> _pages = new GenericSerializableHashtable<string, List<FilterParams>>();

        /// <summary>
        /// One entry per entity of the database.
        /// </summary>
        public GenericSerializableHashtable<string, List<FilterParams>> Selections
        {
            get { return _selections; }
        }

        /// <summary>
        /// One entry per pager of the database.
        /// </summary>
        public GenericSerializableHashtable<string, List<FilterParams>> Pages
        {
            get { return _pages; }
        }

        public List<FilterParams> GetSelection(string dbName)
        {
            return _selections[dbName] ?? new List<FilterParams>();
        }

        public FilterParams GetPageFilter(string dbName, int entityIdx)
        {
            return (_pages[dbName] ?? new List<FilterParams>()).FirstOrDefault(f => f.EntityIdx == entityIdx);
        }

        public FilterParams GetSelectionFilter(string dbName, int entityIdx)
        {
            return GetSelection(dbName).FirstOrDefault(f => f.EntityIdx == entityIdx);
        }
    }
}
