namespace Procedures.Action
{
    /// <summary>
    /// A procedure step that waits for an operation of the client (a print, an export) to end.
    /// </summary>
    public interface ISyncronizedAction
    {
        /// <summary>
        /// Why the step failed; null while it has not.
        /// </summary>
        string StepFailedMessage { get; set; }

        /// <summary>
        /// Set when the operation has ended, and the procedure can go on.
        /// </summary>
        bool OperationCompleted { get; set; }
    }
}
