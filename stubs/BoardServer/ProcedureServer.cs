// Stand-in for the Board server's procedure, mailbox and lock calls (BoardServerInterface.BoardServerInterface and
// ServiceLocator.BoardServerService). It keeps the client's mailbox, the frozen and checkpointed procedure contexts and the
// edit locks, each lock held by the session (BoardContext.SessionID) that took it: that session may take it again (to renew
// it), another is refused. A frozen procedure handed to it runs here, action by action, until it ends, fails or comes to an
// action that must run on the client; then the server says so in the mailbox.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BoardBaseClasses;
using BoardSharedStructures;
using BoardUtilities;
using Procedures;

namespace BoardServerInterface
{
    public static partial class BoardServerInterface
    {
        private static readonly List<MailboxMessage> _messages = new List<MailboxMessage>();
        private static readonly Dictionary<Guid, string> _frozenProcedures = new Dictionary<Guid, string>();
        private static readonly Dictionary<Guid, string> _checkpointedProcedures = new Dictionary<Guid, string>();
        private static readonly Dictionary<string, Guid> _locks = new Dictionary<string, Guid>();

        public static List<MailboxMessage> GetMessages()
        {
            lock (_messages)
            {
                return _messages.ToList();
            }
        }

        public static void DeleteMessage(Guid messageGuid)
        {
            lock (_messages)
            {
                _messages.RemoveAll(m => m.Guid == messageGuid);
            }
        }

        /// <summary>
        /// Runs a procedure frozen by the client from where it stopped, then leaves in the mailbox a message that it stopped,
        /// after one that it failed, or that it froze again at an action for the client (its context then kept as frozen).
        /// </summary>
        public static void RunFrozenProcedure(string serializedContext)
        {
            var context = SerializationHelper.DeserializeProcedureContextFromString(serializedContext);
            try
            {
                while (context.CallStack.Count > 0)
                {
                    if (context.CallStack.Peek().GetProcedureExecutionSide() == ProcedureExecutionSide.clientSide)
                    {
                        Keep(_frozenProcedures, context.ContextGuid, SerializationHelper.SerializeProcedureContextToString(context));
                        Post(new FrozenProcedureMessage { ContextID = context.ContextGuid });
                        break;
                    }

                    var response = context.CallStack.Pop().Execute(context);
                    if (response.NextAction != null)
                    {
                        context.CallStack.Push(response.NextAction);
                    }
                }
            }
            catch (Exception exception)
            {
                Post(new FailedProcedureMessage { ContextID = context.ContextGuid, Message = exception.Message });
            }
            Post(new CurrentProcedureStoppedMessage { SessionID = context.SessionID });
        }

        public static string GetFrozenProcedure(Guid contextGuid)
        {
            return Find(_frozenProcedures, contextGuid);
        }

        public static void DeleteFrozenProcedure(Guid contextGuid)
        {
            Keep(_frozenProcedures, contextGuid, null);
        }

        public static void UpdateCheckpointProcedure(string serializedContext)
        {
            Keep(_checkpointedProcedures, SerializationHelper.DeserializeProcedureContextFromString(serializedContext).ContextGuid, serializedContext);
        }

        public static string GetCheckpointProcedure(Guid contextGuid)
        {
            return Find(_checkpointedProcedures, contextGuid);
        }

        public static void DeleteCheckpointProcedure(Guid contextGuid)
        {
            Keep(_checkpointedProcedures, contextGuid, null);
        }

        /// <summary>
        /// A procedure failed on the client: the server tells of it in the mailbox.
        /// </summary>
        public static void ReportFailedProcedure(Guid contextGuid, string description, string time, string lastAction, string message)
        {
            Post(new FailedProcedureMessage { ContextID = contextGuid, Message = string.Format("{0} failed at {1} ({2}): {3}", description, time, lastAction, message) });
        }

        /// <summary>
        /// Ends the session: its locks are released.
        /// </summary>
        public static void Disconnect()
        {
            lock (_locks)
            {
                foreach (var resource in _locks.Where(l => l.Value == BoardContext.Current.SessionID).Select(l => l.Key).ToList())
                {
                    _locks.Remove(resource);
                }
            }
            BoardContext.Current.IsConnected = false;
        }

        /// <summary>
        /// Refuses a screen whose copy on the server was saved after the one the client read.
        /// </summary>
        public static void CheckScreenHasNewVersion(string capsulePath, Guid screenGuid, DateTime deserializedDateTime)
        {
            string file = CapsuleEntry(capsulePath, screenGuid + ".bscr");
            if (File.Exists(file) && File.GetLastWriteTime(file) > deserializedDateTime)
            {
                throw new BoardClientException("The screen was changed on the server: open it again.");
            }
        }

        public static void LockScreen(string capsulePath, Guid screenGuid, DateTime time)
        {
            Lock("screen " + capsulePath + "/" + screenGuid);
        }

        public static void UnlockScreen(string capsulePath, Guid screenGuid)
        {
            Unlock("screen " + capsulePath + "/" + screenGuid);
        }

        public static void LockCapsuleProcedure(string capsulePath, string name, string description, DateTime time)
        {
            Lock("procedure " + capsulePath + "/" + name);
        }

        public static void UnlockCapsuleProcedure(string capsulePath, string name, string description)
        {
            Unlock("procedure " + capsulePath + "/" + name);
        }

        internal static void Lock(string resource)
        {
            lock (_locks)
            {
                Guid holder;
                if (_locks.TryGetValue(resource, out holder) && holder != BoardContext.Current.SessionID)
                {
                    throw new BoardClientException(string.Format("The {0} is being edited by another user.", resource));
                }
                _locks[resource] = BoardContext.Current.SessionID;
            }
        }

        internal static void Unlock(string resource)
        {
            lock (_locks)
            {
                Guid holder;
                if (_locks.TryGetValue(resource, out holder) && holder == BoardContext.Current.SessionID)
                {
                    _locks.Remove(resource);
                }
            }
        }

        private static void Post(MailboxMessage message)
        {
            lock (_messages)
            {
                _messages.Add(message);
            }
        }

        private static void Keep(Dictionary<Guid, string> contexts, Guid contextGuid, string serializedContext)
        {
            lock (contexts)
            {
                if (serializedContext == null)
                {
                    contexts.Remove(contextGuid);
                }
                else
                {
                    contexts[contextGuid] = serializedContext;
                }
            }
        }

        private static string Find(Dictionary<Guid, string> contexts, Guid contextGuid)
        {
            lock (contexts)
            {
                string serializedContext;
                return contexts.TryGetValue(contextGuid, out serializedContext) ? serializedContext : null;
            }
        }
    }

    public partial class BoardServerService
    {
        public void LockDbManager(string dbName, DbManagerLockType type)
        {
            BoardServerInterface.Lock("database " + dbName + " (" + EnumUtils.GetDescription(type) + ")");
        }

        public void UnlockDbManager(string dbName, DbManagerLockType type)
        {
            BoardServerInterface.Unlock("database " + dbName + " (" + EnumUtils.GetDescription(type) + ")");
        }

        public void LockDatabaseProcedure(string dbName, string name)
        {
            BoardServerInterface.Lock("procedure " + dbName + "/" + name);
        }

        public void UnlockDatabaseProcedure(string dbName, string name)
        {
            BoardServerInterface.Unlock("procedure " + dbName + "/" + name);
        }
    }
}
