namespace Procedures
{
    /// <summary>
    /// How a procedure runs.
    /// </summary>
    public enum ProcedureBehaviours
    {
        /// <summary>
        /// Checkpointed on the server while it runs, so that it can be resumed.
        /// </summary>
        Standard,

        /// <summary>
        /// Run at once, without checkpoints.
        /// </summary>
        Immediate
    }
}
