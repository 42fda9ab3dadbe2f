using System;
using System.Collections.Generic;
using BoardUtilities;

namespace BoardSharedStructures
{
    /// <summary>
    /// The selects and pagers of the user, per database name.
    /// </summary>
    [Serializable]
    public class ClientFilters
    {
        private GenericSerializableHashtable<string, List<UserSelection>> _selections = new GenericSerializableHashtable<string, List<UserSelection>>();
        private GenericSerializableHashtable<string, List<UserSelection>> _pages = new GenericSerializableHashtable<string, List<UserSelection>>();
        private GenericSerializableHashtable<string, GenericSerializableHashtable<int, int>> _activeCountSelection = new GenericSerializableHashtable<string, GenericSerializableHashtable<int, int>>();
        private GenericSerializableHashtable<string, GenericSerializableHashtable<int, int>> _activeCountPages = new GenericSerializableHashtable<string, GenericSerializableHashtable<int, int>>();

        public GenericSerializableHashtable<string, List<UserSelection>> Selections
        {
            get { return _selections; }
            set { _selections = value; }
        }

        public GenericSerializableHashtable<string, List<UserSelection>> Pages
        {
            get { return _pages; }
            set { _pages = value; }
        }

        /// <summary>
        /// The number of active members per entity of the selects, per database, as last counted by the server.
        /// </summary>
        public GenericSerializableHashtable<string, GenericSerializableHashtable<int, int>> ActiveCountSelection
        {
            get { return _activeCountSelection; }
            set { _activeCountSelection = value; }
        }

        /// <summary>
        /// The number of active members per entity of the pagers, per database, as last counted by the server.
        /// </summary>
        public GenericSerializableHashtable<string, GenericSerializableHashtable<int, int>> ActiveCountPages
        {
            get { return _activeCountPages; }
            set { _activeCountPages = value; }
        }

        /// <summary>
        /// The selects of a database; empty when it has none.
        /// </summary>
        public List<UserSelection> GetSelection(string dbName)
        {
            return _selections[dbName] ?? new List<UserSelection>();
        }

        /// <summary>
        /// The pagers of a database; empty when it has none.
        /// </summary>
        public List<UserSelection> GetPage(string dbName)
        {
            return _pages[dbName] ?? new List<UserSelection>();
        }

        /// <summary>
        /// Puts a selection in the selects (or, when isSelection is false, the pagers) of a database, in place of the one on the same entity.
        /// </summary>
        public static void MergeFilters(ClientFilters filters, UserSelection selection, string dbName, bool isSelection)
        {
            var table = isSelection ? filters.Selections : filters.Pages;
            if (table[dbName] == null)
            {
                table[dbName] = new List<UserSelection>();
            }

            table[dbName].RemoveAll(s => s.EntityIdx == selection.EntityIdx);
            table[dbName].Add(selection);
        }

        /// <summary>
        /// Puts the selects and pagers that other has on a database in filters, each in place of the one on the same entity.
        /// </summary>
        public static void MergeFilters(ClientFilters filters, ClientFilters other, string dbName)
        {
            foreach (var selection in other.GetSelection(dbName))
            {
                MergeFilters(filters, selection, dbName, true);
            }

            foreach (var page in other.GetPage(dbName))
            {
                MergeFilters(filters, page, dbName, false);
            }
        }
    }
}
