namespace Procedures
{
    /// <summary>
    /// Where a procedure is kept, or what starts it.
    /// </summary>
    public enum ProcedureType
    {
        Capsule,
        Database,
        TriggerType,

        /// <summary>
        /// A standard function of Board, run as a procedure: nothing to lock.
        /// </summary>
        StandardFunction,

        /// <summary>
        /// A procedure of a database run from an action layout: another name of Database, where it is kept.
        /// </summary>
        MRU = Database
    }
}
