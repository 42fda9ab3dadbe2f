using System;

namespace BoardSharedStructures
{
    /// <summary>
    /// A row formatter of a data view, named, for the rows of one entity.
    /// </summary>
    [Serializable]
    public class EntityBasedRowFormatter
    {
        public int EntityIdx { get; set; }
        public string Name { get; set; }
    }
}
