using System;
using System.Collections.Generic;
using System.Linq;

namespace BoardSharedStructures
{
    /// <summary>
    /// The client-side schema of a database: its entities by index.
    /// </summary>
    [Serializable]
    public class DataDictionary
    {
        private readonly Dictionary<int, Entity> _entities = new Dictionary<int, Entity>();
        private readonly List<Cube> _cubes = new List<Cube>();
        private readonly List<string> _expressions = new List<string>();

        public Dictionary<int, Entity> Entities
        {
            get { return _entities; }
        }

        public IEnumerable<Entity> Entities_NormalAll
        {
            get { return _entities.Values; }
        }

        /// <summary>
        /// The entities at the top of their trees (with no entity above them).
        /// </summary>
        public IEnumerable<Entity> Roots_Normal
        {
            get { return _entities.Values.Where(e => e.MoreAggregate.Count == 0); }
        }

        public List<Cube> Cubes
        {
            get { return _cubes; }
        }

        /// <summary>
        /// The version of the server's cache of the dictionary; empty when it has none.
        /// </summary>
        public string CacheVersion { get; set; }

        /// <summary>
        /// The names of the expressions of the database.
        /// </summary>
        public List<string> Expressions
        {
            get { return _expressions; }
        }

        public IEnumerable<KeyValuePair<int, Entity>> GetEntities()
        {
            return _entities;
        }

        public IEntity GetEntityFromIdx(int idx)
        {
            return GetEntity(idx);
        }

        /// <summary>
        /// Gets the entity with that index, or null.
        /// </summary>
        public Entity GetEntity(int idx)
        {
            Entity entity;
            return _entities.TryGetValue(idx, out entity) ? entity : null;
        }
    }
}
