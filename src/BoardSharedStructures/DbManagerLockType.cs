using System.ComponentModel;

namespace BoardSharedStructures
{
    /// <summary>
    /// What part of a database a database-manager lock keeps others from changing.
    /// </summary>
    public enum DbManagerLockType
    {
        /// <summary>
        /// The structure of the database: its entities, relations and cubes.
        /// </summary>
        [Description("Database structure")]
        Structure,

        /// <summary>
        /// A query window on the database; one lock per database, held while any of its windows is open.
        /// </summary>
        [Description("Database query")]
        Query
    }
}
