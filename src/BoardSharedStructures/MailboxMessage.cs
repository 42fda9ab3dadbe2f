using System;

namespace BoardSharedStructures
{
    /// <summary>
    /// A message the server leaves in the client's mailbox; deleted by Guid once handled.
    /// </summary>
    [Serializable]
    public class MailboxMessage
    {
        public MailboxMessage()
        {
            Guid = Guid.NewGuid();
        }

        public Guid Guid { get; set; }
    }

    /// <summary>
    /// The data dictionary of a database changed on the server.
    /// </summary>
    [Serializable]
    public class NewDataDictionaryMessage : MailboxMessage
    {
        public string DbName { get; set; }
    }

    /// <summary>
    /// The server stopped running the procedure a session handed to it.
    /// </summary>
    [Serializable]
    public class CurrentProcedureStoppedMessage : MailboxMessage
    {
        public Guid SessionID { get; set; }
    }

    /// <summary>
    /// The server holds a checkpointed context of a procedure, to be resumed.
    /// </summary>
    [Serializable]
    public class CheckpointedProcedureMessage : MailboxMessage
    {
        public Guid ContextID { get; set; }
    }

    /// <summary>
    /// The server froze a procedure at an action that must run on the client.
    /// </summary>
    [Serializable]
    public class FrozenProcedureMessage : MailboxMessage
    {
        public Guid ContextID { get; set; }
    }

    /// <summary>
    /// A procedure failed on the server.
    /// </summary>
    [Serializable]
    public class FailedProcedureMessage : MailboxMessage
    {
        public Guid ContextID { get; set; }
        public string Message { get; set; }
    }
}
