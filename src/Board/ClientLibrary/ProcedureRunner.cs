/*
 * Runs a procedure and blocks until the server reports that it has stopped, so the caller gets a
 * synchronous result. Each RunProcedure overload gets a ProcedureContext in one of three ways: by
 * name from the database procedure list, straight from a Procedure, or from a capsule. It then
 * hands the context to WaitCompletion. WaitCompletion polls the server message queue once a second
 * and reports failed or frozen runs through the caller's exception callback.
 */
using System;
using System.Collections.Generic;
using BoardBaseClasses;
using BoardServerInterface;
using BoardSharedStructures;
using System.Threading;
using BoardUtilities;
using System.Linq;
using BoardUtilities.Globalization;

namespace Procedures
{
    public static class SyncronousProcedureRunner
    {
        /// <summary>
        /// A null context means the lookup failed and the error already went to
        /// manageExceptionAction, so waiting is skipped.
        /// </summary>
        public static void RunProcedure(string procedureToExecute, string dbName, Action<Exception> manageExceptionAction)
        {
            var context = LoadAndRunProcedure(procedureToExecute, dbName, manageExceptionAction);

            if (context != null)
            {
                WaitCompletion(context, manageExceptionAction);
            }
        }
        
        /// <summary>
        /// Errors thrown while building or starting the runner are not caught here; only errors
        /// raised during waiting reach manageExceptionAction.
        /// </summary>
        public static void RunProcedure(Procedure procedureToExecute, string dbName, Action<Exception> manageExceptionAction)
        {
            var cpr = new ClientProcedureRunner(procedureToExecute, null, Guid.Empty, null);
            var context = cpr.Context;
            cpr.Run(true);

            if (context != null)
            {
                WaitCompletion(context, manageExceptionAction);
            }
        }

        public static void RunProcedure(Capsule cps, ClientFilters filters, CoreProcedure coreProcedure, Action<Exception> manageExceptionAction)
        {
            var context = ExecuteProcedure(cps, filters, coreProcedure);

            if (context != null)
            {
                WaitCompletion(context, manageExceptionAction);
            }
        }

        /// <summary>
        /// Finds procedureToExecute by display name among the database's procedures and starts the
        /// first match. Any failure, including no match, goes to manageExceptionAction and null is
        /// returned.
        /// </summary>
        private static ProcedureContext LoadAndRunProcedure(string procedureToExecute, string DBName, Action<Exception> manageExceptionAction)
        {
            try
            {
                CoreProcedure coreProcedure = null;
                List<string> proceduresList = BoardServerInterface.BoardServerInterface.GetDatabaseProcedures(DBName);
                if (proceduresList != null)
                {
                    foreach (var procedureFileName in proceduresList)
                    {
                        string id;
                        string name;
                        // An entry is either a bare name or an id, the marker, then a name:
                        // "17#!!#Sales" gives id "17" and name "Sales". A marker at position 0 is
                        // not treated as one, so the whole entry becomes both id and name.
                        int indexOfIDMark = procedureFileName.IndexOf("#!!#");
                        if (indexOfIDMark > 0)
                        {
                            id = procedureFileName.Substring(0, indexOfIDMark);
                            name = procedureFileName.Substring(indexOfIDMark + 4, procedureFileName.Length - indexOfIDMark - 4);
                        }
                        else
                        {
                            id = procedureFileName;
                            name = id;
                        }
                       
                        // The comparison is ordinal and case-sensitive, and the loop stops at the
                        // first match.
                        if (procedureToExecute == name)
                        {
                            coreProcedure = new CoreProcedure(id, name, DBName, ProcedureType.Database);
                            break;
                        }
                    }
                }
                if (coreProcedure == null)
                    throw new Exception(Localize.Me("Procedure not found"));

                if (coreProcedure.ProcedureType != ProcedureType.Database)
                    throw new Exception(Localize.Me("Only database procedure can be executed"));



                return ExecuteProcedure(null, null, coreProcedure);

            }
            catch (Exception e)
            {
                manageExceptionAction(e);
            }
            return null;
        }

        private static ProcedureContext ExecuteProcedure(Capsule cps, ClientFilters filters, CoreProcedure coreProcedure)
        {
            // A null result from the capsule manager makes this return null, which every caller
            // treats as "do not wait".
            TypedPair<Procedure, string> procedureToExecute = BoardCapsuleManager.CapsuleManager.LoadProcedure(cps, coreProcedure);
            if (procedureToExecute == null)
                return null;

            procedureToExecute.First.DefaultDatabase = coreProcedure.DefaultDatabase;

            Procedure procedure = procedureToExecute.First;
            var runner = new ClientProcedureRunner(procedure, filters, Guid.Empty, null);
            var context = runner.Context;
            runner.Run(true);

            return context;
        }

        /// <summary>
        /// The only exits are the three break statements, and each is reached only after a stop
        /// message for ctx.SessionID has been seen.
        /// </summary>
        private static void WaitCompletion(ProcedureContext ctx, Action<Exception> manageExceptionAction)
        {
			while (true)
            {
                try
                {
                    var msgs = BoardServerInterface.BoardServerInterface.GetMessages();
                    // Messages are fetched on every pass but examined only while connected and
                    // non-empty.
                    if (BoardContext.Current.IsConnected && msgs.Count > 0)
                    {
                        // The stop message is matched by session, while failed and frozen messages
                        // are matched by the context guid. A failure is checked first and wins
                        // when both are present.
                        var stoppedMsg = msgs.OfType<CurrentProcedureStoppedMessage>()
                            .FirstOrDefault(msg => msg.SessionID == ctx.SessionID);

                        if (stoppedMsg != null)
                        {
                            var failedMessage = msgs.OfType<FailedProcedureMessage>()
                                .FirstOrDefault(
                                msg => msg.ContextID == ctx.ContextGuid);

                            if (failedMessage != null)
                            {
                                // Both messages are removed from the server queue before the
                                // failure text is reported.
                                BoardServerInterface.BoardServerInterface.DeleteMessage(failedMessage.Guid);
                                BoardServerInterface.BoardServerInterface.DeleteMessage(stoppedMsg.Guid);
                                manageExceptionAction(new Exception(failedMessage.Message));
                                break;
                            }

                            var frozenMessage = msgs.OfType<FrozenProcedureMessage>()
                                .FirstOrDefault(
                                msg => msg.ContextID == ctx.ContextGuid);

                            if (frozenMessage != null)
                            {
                                // The frozen state and both messages are discarded, and the run is
                                // reported as an error about interactive steps instead of being
                                // resumed as ExecuteFrozenProcedure does.
                                BoardServerInterface.BoardServerInterface.DeleteFrozenProcedure(frozenMessage.ContextID);
                                BoardServerInterface.BoardServerInterface.DeleteMessage(frozenMessage.Guid);
                                BoardServerInterface.BoardServerInterface.DeleteMessage(stoppedMsg.Guid);
                                manageExceptionAction(new Exception(Localize.Me("The procedure contains interactive steps")));
                                break;
                            }

                            BoardServerInterface.BoardServerInterface.DeleteMessage(stoppedMsg.Guid);
                            // Success is signalled only through the process exit code and a
                            // console line; manageExceptionAction is not called.
                            Environment.ExitCode = 0;
                            Console.WriteLine("Job completed successfully");
                            break;
                        }
                    }
                }
                catch (Exception e)
                {
                    // An exception does not end the loop: it is reported and polling resumes after
                    // the pause, so the callback can fire once per second while errors persist.
                    manageExceptionAction(e);
                }
                Thread.Sleep(1000);
            }
        }
    }
}
