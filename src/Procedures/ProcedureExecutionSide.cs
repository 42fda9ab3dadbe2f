namespace Procedures
{
    /// <summary>
    /// Where an action can run, or where a procedure is running.
    /// </summary>
    public enum ProcedureExecutionSide
    {
        /// <summary>
        /// Not on the client: the action runs on the server.
        /// </summary>
        noSide,

        /// <summary>
        /// On the client or on the server.
        /// </summary>
        peerSide,

        clientSide
    }
}
