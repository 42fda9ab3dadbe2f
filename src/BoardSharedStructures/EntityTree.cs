using System;
using System.Collections.Generic;
using System.Linq;

namespace BoardSharedStructures
{
    /// <summary>
    /// A node of a tree of entities.
    /// </summary>
    public interface IEntityTreeItem
    {
        string EntityName { get; set; }

        IList<IEntityTreeItem> Children { get; set; }
    }

    /// <summary>
    /// A node of a tree of entities that holds its entity.
    /// </summary>
    public class EntityTreeBaseItem : IEntityTreeItem
    {
        public Entity Entity { get; set; }

        public string EntityName { get; set; }

        public IList<IEntityTreeItem> Children { get; set; }
    }

    /// <summary>
    /// Builds trees of entities.
    /// </summary>
    public static class EntityTree
    {
        /// <summary>
        /// Makes a node for each root, with the nodes of the entities below it (LessAggregate) as its children.
        /// </summary>
        public static IList<IEntityTreeItem> GetTree(IEnumerable<Entity> roots, Func<Entity, IList<IEntityTreeItem>, IEntityTreeItem> createItem)
        {
            return roots.Select(e => createItem(e, GetTree(e.LessAggregate, createItem))).ToList();
        }
    }
}
