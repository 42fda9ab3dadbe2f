using System.Linq;
using BoardSharedStructures;

namespace Procedures
{
    /// <summary>
    /// Looks through the actions of a procedure for what restricts where it may be kept and how it runs.
    /// </summary>
    public static class ProcedureAnalyzer
    {
        public static ProcedureAnalysis Analyze(Capsule cps, Procedure procedure, bool unattended)
        {
            var actions = procedure.AdvancedObservableDataModel.ObservableDataModel.SelectMany(g => g.ObservableCollection).ToList();
            var clientAction = actions.FirstOrDefault(a => a.GetProcedureExecutionSide() == ProcedureExecutionSide.clientSide);
            return new ProcedureAnalysis
            {
                SecurityCritical = actions.Any(a => a.IsSecurityCritical),
                RequiresMyAttention = clientAction != null,
                CantDoFastDisconnectWhenUnattendedReason = clientAction == null ? null : string.Format("The action '{0}' runs on the client.", clientAction.Name)
            };
        }
    }

    /// <summary>
    /// What ProcedureAnalyzer found in a procedure.
    /// </summary>
    public class ProcedureAnalysis
    {
        /// <summary>
        /// True when an action of the procedure is security critical.
        /// </summary>
        public bool SecurityCritical { get; set; }

        /// <summary>
        /// True when an action must run on the client, so that a part of the procedure run on the server comes back to it:
        /// the client then looks at its mailbox more often.
        /// </summary>
        public bool RequiresMyAttention { get; set; }

        /// <summary>
        /// Why an unattended client must wait for the procedure's part run on the server before it closes; null when it need not.
        /// </summary>
        public string CantDoFastDisconnectWhenUnattendedReason { get; set; }
    }
}
