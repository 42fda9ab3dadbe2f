using System;
using System.Collections.Generic;
using System.Linq;
using Procedures;

namespace BoardBaseClasses
{
    /// <summary>
    /// The procedures running on the client, by the Guid of their context, and the count of those handed to the server.
    /// </summary>
    public class ProcedureRunnersContext
    {
        private readonly Dictionary<Guid, AbstractProcedureRunner> _runners = new Dictionary<Guid, AbstractProcedureRunner>();

        public int ProceduresRunningOnServer { get; set; }

        /// <summary>
        /// True when a procedure of that name runs on the client.
        /// </summary>
        public bool ContainsProcedure(string name)
        {
            lock (_runners)
            {
                return _runners.Values.Any(r => r.Context.Procedure != null && r.Context.Procedure.Name == name);
            }
        }

        /// <summary>
        /// Registers the runner of a context; registering it again keeps one entry.
        /// </summary>
        public void Add(Guid contextGuid, AbstractProcedureRunner runner)
        {
            lock (_runners)
            {
                _runners[contextGuid] = runner;
            }
        }

        public bool Contains(Guid contextGuid)
        {
            lock (_runners)
            {
                return _runners.ContainsKey(contextGuid);
            }
        }

        public void Remove(Guid contextGuid)
        {
            lock (_runners)
            {
                _runners.Remove(contextGuid);
            }
        }

        public int ClientProcedureRunnersCount()
        {
            lock (_runners)
            {
                return _runners.Count;
            }
        }
    }
}
