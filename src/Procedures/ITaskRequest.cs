using BoardBaseClasses;
using BoardSharedStructures;

namespace Procedures
{
    /// <summary>
    /// Work that a running procedure asks the client to do.
    /// </summary>
    public interface ITaskRequest
    {
        void Execute();
    }

    /// <summary>
    /// Applies on the client the server's answer to an action that changed a database: the client's data dictionary of the
    /// database is loaded again.
    /// </summary>
    public class ResponseTaskRequest : ITaskRequest
    {
        private readonly string _dbName;

        public ResponseTaskRequest(ProcedureContext context, string dbName, ServerResponse serverResponse)
        {
            _dbName = dbName;
        }

        public void Execute()
        {
            lock (BoardContext.DDLock)
            {
                BoardContext.Current.RemoveDataDictionary(_dbName);
                BoardContext.Current.GetDataDictionary(_dbName);
            }
        }
    }
}
