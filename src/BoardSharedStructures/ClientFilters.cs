using System;
using System.Collections.Generic;
using System.Linq;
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
        /// True once selects or pagers have been set for a database.
        /// </summary>
        public bool IsInitialized
        {
            get { return _selections.Count > 0 || _pages.Count > 0; }
        }

        /// <summary>
        /// True when no select or pager has a member.
        /// </summary>
        public bool IsEmpty
        {
            get { return !_selections.Values.Cast<List<UserSelection>>().Concat(_pages.Values.Cast<List<UserSelection>>()).Any(l => l != null && l.Exists(s => s.ElementsList.Count > 0)); }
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
        /// The selects of a database on its time entities (the entities 1 to 10).
        /// </summary>
        public List<UserSelection> GetTemporalUserSelections(string dbName)
        {
            return GetSelection(dbName).FindAll(s => s.EntityIdx >= 1 && s.EntityIdx <= 10);
        }

        /// <summary>
        /// Takes the selects, pagers and active counts that other has on each of its databases.
        /// </summary>
        public void UpdateFilters(ClientFilters other)
        {
            if (other == null)
            {
                return;
            }

            foreach (string dbName in other.Selections.Keys)
            {
                _selections[dbName] = other.Selections[dbName];
            }

            foreach (string dbName in other.Pages.Keys)
            {
                _pages[dbName] = other.Pages[dbName];
            }

            foreach (string dbName in other.ActiveCountSelection.Keys)
            {
                _activeCountSelection[dbName] = other.ActiveCountSelection[dbName];
            }

            foreach (string dbName in other.ActiveCountPages.Keys)
            {
                _activeCountPages[dbName] = other.ActiveCountPages[dbName];
            }
        }

        /// <summary>
        /// Removes from the selections the dynamic ones on the entity or on its tree.
        /// </summary>
        public static void RemoveDynamicSelectionOnSameTree(List<UserSelection> selections, int entityIdx, DataDictionary dataDictionary)
        {
            var entity = dataDictionary.GetEntity(entityIdx);
            selections.RemoveAll(s =>
                {
                    if (!(s is DynamicUserSelection))
                    {
                        return false;
                    }
                    var other = dataDictionary.GetEntity(s.EntityIdx);
                    return s.EntityIdx == entityIdx || (entity != null && other != null && entity.Tree != 0 && other.Tree == entity.Tree);
                });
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
