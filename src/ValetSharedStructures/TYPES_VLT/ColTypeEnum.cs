namespace ValetSharedStructures.TYPES_VLT
{
    /// <summary>
    /// What a column of a Valet source becomes in the database.
    /// </summary>
    public enum ColTypeEnum
    {
        /// <summary>An entity: its values are the codes of its members.</summary>
        Entity,

        /// <summary>A cube: its values are numbers.</summary>
        Cube,

        /// <summary>The descriptions of the members of an entity column (ColIDcode).</summary>
        Collateral
    }
}
