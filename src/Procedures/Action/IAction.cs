using System;

namespace Procedures.Action
{
    /// <summary>
    /// A step of a procedure.
    /// </summary>
    public interface IAction
    {
        Guid ID { get; }
        string Name { get; }
        bool IsBreakpointEnabled { get; }

        /// <summary>
        /// True when the procedure is checkpointed on the server after the action has run.
        /// </summary>
        bool SaveContextAfterExecution { get; }

        /// <summary>
        /// Where the action can run.
        /// </summary>
        ProcedureExecutionSide GetProcedureExecutionSide();

        ProcedureActionResponse Execute(ProcedureContext context);
    }
}
