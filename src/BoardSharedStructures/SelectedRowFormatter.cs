using System;

namespace BoardSharedStructures
{
    /// <summary>
    /// The row formatter a data view uses: its name, for the rows of one entity.
    /// </summary>
    [Serializable]
    public class SelectedRowFormatter
    {
        public int EntityIdx { get; set; }
        public string Name { get; set; }
    }
}
