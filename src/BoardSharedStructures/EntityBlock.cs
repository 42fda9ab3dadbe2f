using System;

namespace BoardSharedStructures
{
    /// <summary>
    /// A block that shows the members of an entity related to the entity by row.
    /// </summary>
    [Serializable]
    public class EntityBlock : Block
    {
        public override BlockTypes BlockType
        {
            get { return BlockTypes.Entity; }
        }

        public int EntityIdx { get; set; }

        /// <summary>
        /// The entity, from the data dictionary set on the block.
        /// </summary>
        public Entity Ent
        {
            get { return DataDictionary == null ? null : DataDictionary.GetEntity(EntityIdx); }
        }
    }
}
