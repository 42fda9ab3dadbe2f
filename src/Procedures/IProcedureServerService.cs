using System;

namespace Procedures
{
    /// <summary>
    /// A server backend for the procedure runner's server calls, in place of the Board server.
    /// </summary>
    public interface IProcedureServerService
    {
        /// <summary>
        /// time is text; ServerServiceProcedureRunner formats the local DateTime.Now in the current
        /// culture.
        /// </summary>
        void ReportFailedProcedure(Guid contextGuid, string description, string time, string lastAction, string message);
        void RunFrozenProcedure(string serializedContext);
        void UpdateCheckpointProcedure(string serializedContext);
        void DeleteCheckpointProcedure(Guid contextGuid);
    }
}
