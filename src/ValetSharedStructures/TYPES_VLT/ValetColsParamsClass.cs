using System;

namespace ValetSharedStructures.TYPES_VLT
{
    /// <summary>
    /// A column of a Valet source and what it becomes in the database.
    /// </summary>
    [Serializable]
    public class ValetColsParamsClass
    {
        /// <summary>
        /// The position of the column in the source, from 0.
        /// </summary>
        public int ColID { get; set; }

        /// <summary>
        /// The name of the column in the source.
        /// </summary>
        public string SourceName { get; set; }

        /// <summary>
        /// The name of the entity or cube the column becomes.
        /// </summary>
        public string BoardName { get; set; }

        public ColTypeEnum ColType { get; set; }

        /// <summary>
        /// True when the column is left out of the import.
        /// </summary>
        public bool ColIgnore { get; set; }

        /// <summary>
        /// The share (0 to 100) of the column's values that are members of the entity it was matched with.
        /// </summary>
        public short MatchPct { get; set; }

        /// <summary>
        /// The column that holds the codes: the column itself for an entity, its entity column for a collateral.
        /// </summary>
        public int ColIDcode { get; set; }

        /// <summary>
        /// The column that holds the descriptions: 0 for none, the column itself for a collateral.
        /// </summary>
        public int ColIDdesc { get; set; }
    }
}
