using System;
using System.Collections.Generic;

namespace BoardSharedStructures
{
    /// <summary>
    /// An entity (a dimension level) of a database, with its place in its hierarchy tree.
    /// </summary>
    [Serializable]
    public class Entity : IEntity
    {
        private CoreEntity _coreEntity;
        private List<Entity> _lessAggregate;
        private List<Entity> _moreAggregate;

        public int Idx { get; set; }

        /// <summary>
        /// The name of the entity.
        /// </summary>
        public string Extended { get; set; }

        /// <summary>
        /// The name of the entity (its Extended name).
        /// </summary>
        public string Description
        {
            get { return Extended; }
            set { Extended = value; }
        }

        public CoreEntity CoreEntity
        {
            get { return _coreEntity ?? (_coreEntity = new CoreEntity()); }
            set { _coreEntity = value; }
        }

        /// <summary>
        /// True when the client keeps all the members of the entity.
        /// </summary>
        public bool Caching { get; set; }

        public bool Enabled { get; set; }

        /// <summary>
        /// True for a time entity that follows the calendar.
        /// </summary>
        public bool Compliant { get; set; }

        /// <summary>
        /// The hierarchy tree of the entity; 0 when it is in none.
        /// </summary>
        public int Tree { get; set; }

        public short Level { get; set; }
        public bool IsTemporal { get; set; }
        public bool IsStandAlone { get; set; }

        /// <summary>
        /// The entities below this one in its tree.
        /// </summary>
        public List<Entity> LessAggregate
        {
            get { return _lessAggregate ?? (_lessAggregate = new List<Entity>()); }
            set { _lessAggregate = value; }
        }

        /// <summary>
        /// The entities above this one in its tree.
        /// </summary>
        public List<Entity> MoreAggregate
        {
            get { return _moreAggregate ?? (_moreAggregate = new List<Entity>()); }
            set { _moreAggregate = value; }
        }

        /// <summary>
        /// The index of this entity and those of the entities below it in its tree.
        /// </summary>
        public List<int> GetLessAggregateIdxs()
        {
            var idxs = LessAggregate.ConvertAll(e => e.Idx);
            idxs.Add(Idx);
            return idxs;
        }
    }
}
