// Interim: the members of ClientProcedureRunner (BoardClientLibrary/ClientSideProceduresRunner.cs) and LockManager
// (Main/Code/Client/BoardClient/LockManager.cs) that CapsuleManager calls, until those files come into the build with the
// procedure runners and edit locks (issue 8), which then delete this file.
using System;
using BoardSharedStructures;
using BoardUtilities;

namespace Procedures
{
    public class ClientProcedureRunner
    {
        /// <summary>
        /// Procedures do not run in this build yet: running one fails.
        /// </summary>
        public static void RunProcedure(CoreProcedure cp, ClientFilters filters, IATOContainer atoContainer, bool isRunningFromTriggerAndUnattended)
        {
            throw new NotSupportedException(string.Format("The procedure '{0}' cannot run: procedures do not run in this build yet.", cp.Name));
        }
    }
}

namespace BoardClientLibrary
{
    public class LockManager
    {
        private static readonly LockManager _current = new LockManager();

        public static LockManager Current
        {
            get { return _current; }
        }

        /// <summary>
        /// Releases the edit lock of a screen; no lock is taken in this build yet, so there is none to release.
        /// </summary>
        public void RemoveScreen(Capsule currentCapsule, Screen screenToUnlock)
        {
        }
    }
}
