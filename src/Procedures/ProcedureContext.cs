using System;
using System.Collections.Generic;
using BoardSharedStructures;
using BoardUtilities;
using Procedures.Action;

namespace Procedures
{
    /// <summary>
    /// The state of a running procedure: what it runs on, where it stands and who runs it. It is serialisable, so that a
    /// procedure can be frozen to the server, checkpointed there and resumed.
    /// </summary>
    [Serializable]
    public class ProcedureContext
    {
        private readonly Stack<IAction> _callStack = new Stack<IAction>();
        private readonly Dictionary<string, string> _dataDictionaryVersions = new Dictionary<string, string>();

        public ProcedureContext()
        {
            ResetGuid();
        }

        /// <summary>
        /// Identifies this run of the procedure.
        /// </summary>
        public Guid ContextGuid { get; private set; }

        public Procedure Procedure { get; set; }

        /// <summary>
        /// The data-entry area (ATO container) the procedure was started from; Guid.Empty when none.
        /// </summary>
        public Guid ATOContainer { get; set; }

        public ClientFilters Filters { get; set; }

        /// <summary>
        /// True when a frozen procedure is run at once by the server, and dropped when the user is no longer connected.
        /// </summary>
        public bool ExecuteImmediatlyOnFreezeAndDeleteIfUserIsDisconnected { get; set; }

        public LocationEnum CapsuleLocation { get; set; }
        public string CapsulePath { get; set; }

        /// <summary>
        /// The capsule and the screen the procedure last worked on, opened again when it resumes on the client.
        /// </summary>
        public string LastCapsuleUsed { get; set; }
        public Guid LastScreenUsed { get; set; }

        /// <summary>
        /// The side the procedure is running on.
        /// </summary>
        public ProcedureExecutionSide ProcedureExecutionSide { get; set; }

        public Guid SessionID { get; set; }

        /// <summary>
        /// The actions still to run; the next is on top.
        /// </summary>
        public Stack<IAction> CallStack
        {
            get { return _callStack; }
        }

        /// <summary>
        /// The cache version of each data dictionary loaded on the client when the procedure was frozen, by database.
        /// </summary>
        public Dictionary<string, string> DataDictionaryVersions
        {
            get { return _dataDictionaryVersions; }
        }

        /// <summary>
        /// The action with a breakpoint at which the procedure was frozen; Guid.Empty when none.
        /// </summary>
        public Guid LastBreakpointedAction { get; set; }

        /// <summary>
        /// Gives the context a new identity, as a new run of the procedure.
        /// </summary>
        public void ResetGuid()
        {
            ContextGuid = Guid.NewGuid();
        }
    }
}
