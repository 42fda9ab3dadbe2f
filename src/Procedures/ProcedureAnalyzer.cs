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
            var actions = procedure.AdvancedObservableDataModel.ObservableDataModel.SelectMany(g => g.ObservableCollection);
            return new ProcedureAnalysis { SecurityCritical = actions.Any(a => a.IsSecurityCritical) };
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
    }
}
