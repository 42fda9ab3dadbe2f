using System;
using System.Collections.Generic;

namespace BoardSharedStructures
{
    /// <summary>
    /// What a capsule is opened with: the selections by database, entity and member names.
    /// </summary>
    [Serializable]
    public class BoardActivationParams
    {
        private List<BoardActivationDatabase> _selection = new List<BoardActivationDatabase>();

        /// <summary>
        /// The server, as "scheme://host:port" (as written in a .board file, "host:port").
        /// </summary>
        public string Host { get; set; }

        /// <summary>
        /// The capsule to open, and the screen of it.
        /// </summary>
        public string Capsule { get; set; }

        public string Screen { get; set; }

        public List<BoardActivationDatabase> Selection
        {
            get { return _selection; }
            set { _selection = value; }
        }
    }

    [Serializable]
    public class BoardActivationDatabase
    {
        private List<BoardActivationEntity> _entities = new List<BoardActivationEntity>();

        public string Name { get; set; }

        public List<BoardActivationEntity> Entities
        {
            get { return _entities; }
            set { _entities = value; }
        }
    }

    [Serializable]
    public class BoardActivationEntity
    {
        private List<BoardActivationMember> _members = new List<BoardActivationMember>();

        public string Name { get; set; }
        public UserSelectionMode SelectionMode { get; set; }

        public List<BoardActivationMember> Members
        {
            get { return _members; }
            set { _members = value; }
        }
    }

    [Serializable]
    public class BoardActivationMember
    {
        public string Name { get; set; }
    }
}
