using BoardSharedStructures;

namespace BoardClientLibrary
{
    /// <summary>
    /// The row formatter applied to a printed table, and the entity whose members it formats.
    /// </summary>
    public class RowFormatterSettings
    {
        /// <summary>
        /// When null, GenerateRTFTable colours no rows.
        /// </summary>
        public RowFormatter RowFormatter { get; set; }
        /// <summary>
        /// Looked up among the layout's row entities. An index not found there also turns row
        /// colouring off.
        /// </summary>
        public int EntityIdx { get; set; }
    }
}
