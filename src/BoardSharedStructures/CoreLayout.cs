using System;
using System.Collections.Generic;
using System.Linq;
using BoardBaseClasses;
using BoardUtilities;

namespace BoardSharedStructures
{
    /// <summary>
    /// The query of a layout: its database, its blocks and its entities by row, by column and by page.
    /// </summary>
    [Serializable]
    public class CoreLayout : BoardBindableClass
    {
        private Dictionary<Guid, Block> _blocks;
        private List<LayoutEntityByPage> _entitiesByPage;
        private List<int> _byRowIdx;
        private List<int> _byColIdx;
        private List<UserSelection> _references;

        public string DatabaseName { get; set; }
        public string Title { get; set; }

        /// <summary>
        /// The blocks by their ID, in their order.
        /// </summary>
        public Dictionary<Guid, Block> Blocks
        {
            get { return _blocks ?? (_blocks = new Dictionary<Guid, Block>()); }
            set { _blocks = value; }
        }

        public List<LayoutEntityByPage> EntitiesByPage
        {
            get { return _entitiesByPage ?? (_entitiesByPage = new List<LayoutEntityByPage>()); }
            set { _entitiesByPage = value; }
        }

        public List<int> ByRowIdx
        {
            get { return _byRowIdx ?? (_byRowIdx = new List<int>()); }
            set { _byRowIdx = value; }
        }

        public List<int> ByColIdx
        {
            get { return _byColIdx ?? (_byColIdx = new List<int>()); }
            set { _byColIdx = value; }
        }

        /// <summary>
        /// The selections on the layout.
        /// </summary>
        public List<UserSelection> References
        {
            get { return _references ?? (_references = new List<UserSelection>()); }
            set { _references = value; }
        }

        /// <summary>
        /// The entities by row, by column and by page, each once.
        /// </summary>
        public IEnumerable<int> AllEntities
        {
            get { return ByRowIdx.Concat(ByColIdx).Concat(EntitiesByPage.Select(e => e.EntityIdx)).Distinct().ToList(); }
        }

        public AlignDirection Align { get; set; }

        /// <summary>
        /// True when the layout ends with a row of totals.
        /// </summary>
        public bool DownTotal { get; set; }

        /// <summary>
        /// True when every member by column is shown, with data or without.
        /// </summary>
        public bool ColShowAll { get; set; }
        public Block SortBlock { get; set; }

        /// <summary>
        /// True when data entry may split the values of a logic view ("Allow Split &amp; Splat").
        /// </summary>
        public bool AllowLogicChanges { get; set; }

        /// <summary>
        /// The column of the result's values that holds the block; -1 when the result has none.
        /// </summary>
        public int GetColumnPositionInResult(Guid blockId, LayoutResponse result)
        {
            var column = result.SpreadColAttributes == null ? null : result.SpreadColAttributes.FirstOrDefault(c => c != null && c.BlockID == blockId);
            return column == null ? -1 : column.ColInValues;
        }

        public Block GetBlockByPos(int position)
        {
            return Blocks.Values.ElementAtOrDefault(position);
        }

        /// <summary>
        /// The block with that letter (in any case), or null.
        /// </summary>
        public Block GetBlockByLetter(string letter)
        {
            return Blocks.Values.FirstOrDefault(b => string.Equals(b.Letter, letter, StringComparison.OrdinalIgnoreCase));
        }

        public void RemoveEntityByCol(int entityIdx)
        {
            if (ByColIdx.Remove(entityIdx))
            {
                NotifyChanged("ByColIdx");
            }
        }

        public void RemoveEntityByRow(int entityIdx)
        {
            if (ByRowIdx.Remove(entityIdx))
            {
                NotifyChanged("ByRowIdx");
            }
        }

        public void RemoveEntityByPage(int entityIdx)
        {
            if (EntitiesByPage.RemoveAll(e => e.EntityIdx == entityIdx) > 0)
            {
                NotifyChanged("EntitiesByPage");
            }
        }

        public void NotifyChanged(string propertyName)
        {
            NotifyPropertyChanged(propertyName);
        }

        /// <summary>
        /// The layout filtered by the members that a master control of the same database (other than the control itself) has selected.
        /// </summary>
        public static CoreLayout ModifyLayoutForMasterSelection(Guid controlId, MasterSelection masterSelection, CoreLayout layout, string dbName, ClientFilters filters, bool copy)
        {
            if (masterSelection == null || masterSelection.Database != dbName || masterSelection.MasterGuid == controlId || masterSelection.EntitiesByPage.Count == 0)
            {
                return layout;
            }

            return WithEntitiesByPage(layout, masterSelection.EntitiesByPage, copy);
        }

        /// <summary>
        /// The layout filtered by the members that the set tuners of an active ATO container on the same database show.
        /// </summary>
        public static CoreLayout ModifyLayoutForATOTuners(CoreLayout layout, IATOContainer atoContainer)
        {
            if (atoContainer == null || !atoContainer.IsActive)
            {
                return layout;
            }

            var entitiesByPage = atoContainer.Tuners.Where(t => t.IsSet && t.DataBaseName == layout.DatabaseName)
                                             .Select(t => new LayoutEntityByPage { EntityIdx = t.SelectedEntityIdx, CurrentElementIdx = t.SelectedElement });
            return WithEntitiesByPage(layout, entitiesByPage, true);
        }

        private static CoreLayout WithEntitiesByPage(CoreLayout layout, IEnumerable<LayoutEntityByPage> entitiesByPage, bool copy)
        {
            var result = copy ? Cloner.Clone(layout) : layout;
            foreach (var entityByPage in entitiesByPage)
            {
                result.EntitiesByPage.RemoveAll(e => e.EntityIdx == entityByPage.EntityIdx);
                result.EntitiesByPage.Add(entityByPage);
            }
            return result;
        }
    }
}
