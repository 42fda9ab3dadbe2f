using Procedures.Action;

namespace Procedures
{
    /// <summary>
    /// Runs a procedure from its context: the actions to run are kept on the context's call stack, the next on top.
    /// </summary>
    public abstract class AbstractProcedureRunner
    {
        protected AbstractProcedureRunner()
        {
            Context = new ProcedureContext();
        }

        public ProcedureContext Context { get; set; }

        /// <summary>
        /// True once the runner has set up its run.
        /// </summary>
        public bool IsInitialized { get; protected set; }

        /// <summary>
        /// Takes the next action off the call stack; null when none is left.
        /// </summary>
        protected IAction GetNextActionOnTheStack()
        {
            return Context.CallStack.Count > 0 ? Context.CallStack.Pop() : null;
        }

        public abstract void Run();

        /// <summary>
        /// Applies what an action gave back once it has run.
        /// </summary>
        protected abstract void ProcessActionResponse(IAction action, ProcedureActionResponse response);
    }
}
