using System;
using System.Collections.Generic;

namespace BoardSharedStructures
{
    /// <summary>
    /// The selection a master layout hands to its slaves.
    /// </summary>
    [Serializable]
    public class MasterSelection
    {
        private List<LayoutEntityByPage> _entitiesByPage;

        public MasterSelection()
        {
        }

        public MasterSelection(List<LayoutEntityByPage> entitiesByPage, string database, Guid masterGuid)
        {
            _entitiesByPage = entitiesByPage;
            Database = database;
            MasterGuid = masterGuid;
        }

        public string Database { get; set; }

        /// <summary>
        /// The control that made the selection.
        /// </summary>
        public Guid MasterGuid { get; set; }

        public List<LayoutEntityByPage> EntitiesByPage
        {
            get { return _entitiesByPage ?? (_entitiesByPage = new List<LayoutEntityByPage>()); }
            set { _entitiesByPage = value; }
        }
    }
}
