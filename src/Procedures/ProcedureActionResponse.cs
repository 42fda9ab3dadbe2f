using BoardSharedStructures;
using Procedures.Action;

namespace Procedures
{
    /// <summary>
    /// What an action gives back when it has run: the server's answer to apply on the client, and the action to run next.
    /// </summary>
    public class ProcedureActionResponse
    {
        public ServerResponse ServerResponse { get; set; }
        public IAction NextAction { get; set; }
    }
}
