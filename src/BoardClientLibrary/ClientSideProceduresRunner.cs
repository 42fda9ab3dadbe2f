/*
 * Runs procedures on the client, one background worker per run. The public entry points load or
 * receive a procedure, read pager selections from an active container, and build a runner. Run
 * walks the procedure's action call stack. When an action cannot run on the client, it pushes that
 * action back, sends the serialized context to the server as a frozen procedure and counts it as
 * running there. Non-Immediate procedures also get server checkpoints while they run, and these
 * are deleted on exit. Each runner registers in ProcedureRunnersContext under its context guid
 * while it runs, and an unattended trigger run may close the client when nothing is left running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardUtilities;
using BoardUtilities.Globalization;
using BoardSharedStructures;
using System.Windows.Input;
using BoardBaseClasses;
using BoardClientLibrary;
using Procedures.Action;
using System.Windows;
using BoardServerInterface;
using Procedures;
using Procedures.ProceduresWindows;
using BoardCapsuleManager;
using System.Windows.Threading;
using ActiproSoftware.Windows.DocumentManagement;

namespace Procedures
{
    public class ClientProcedureRunner:AbstractProcedureRunner
    {
        /// <summary>
        /// Computed only at the start of a fresh run (empty call stack). It is true when the
        /// analyzer gives no reason that blocks a fast disconnect, and ExitProcedure passes it on
        /// so shutdown can go ahead even while procedures still run on the server.
        /// </summary>
        private bool m_CloseClientOnUnattendedAndCompatibleProcedure;

        /// <summary>
        /// Static, so it is shared by every runner. It is set to true by a trigger-started
        /// unattended run, is not reset anywhere in this class, and is one of the conditions
        /// ShutdownIfAllowed requires.
        /// </summary>
        public static bool IsRunningFromTriggerAndUnattended { get; set; }

        /// <summary>
        /// Loads and runs with the pager check left on.
        /// </summary>
        public static void RunProcedure(CoreProcedure cp, ClientFilters filters ,IATOContainer atoContainer, Boolean isRunningFromTriggerAndUnattended)
        {
            RunProcedure(cp, filters, atoContainer, isRunningFromTriggerAndUnattended, false);
        }

        public static void RunProcedure(CoreProcedure cp,
                                        ClientFilters filters,
                                        IATOContainer atoContainer,
                                        Boolean isRunningFromTriggerAndUnattended,
                                        Boolean ignoreProcedureCheck)
        {
            // Nothing starts when ProcedureRunnersContext already reports a procedure with this
            // name, so the same procedure is not started twice from here.
            if (cp == null) return;

            if (BoardContext.Current.ProcedureRunnersContext.ContainsProcedure(cp.Name))
                return;

            try
            {
                // The wait cursor is cleared in finally, so it is also cleared on the early return
                // when loading yields null and when loading throws.
                MouseManager.SetWait();
                TypedPair<Procedure, String> tp = BoardCapsuleManager.CapsuleManager.LoadProcedure(BoardContext.Current.CurrentCapsule, cp);

                if (tp == null) return;

                Procedure proc = tp.First;

                // Trigger procedures take their default database from the CoreProcedure entry
                // instead of the loaded definition.
                if (proc.ProcedureType == ProcedureType.TriggerType)
                    proc.DefaultDatabase = cp.DefaultDatabase;

                // Only loading and worker setup run inside this try. Failures during execution
                // happen later on the worker and surface through its RunWorkerFailed handler, not
                // through the "failed to load" notification.
                RunProcedure(proc, filters, atoContainer, isRunningFromTriggerAndUnattended, ignoreProcedureCheck, false);
            }
            catch
            {
                WorkspaceCommands.ShowNotification.Execute(new Notification(String.Format(Localize.Me("The procedure {0} failed to load."), cp.Description), BoardMessageBoxImageEnum.Warning, false), BoardContext.Current.MainWindow);
            }
            finally
            {
                MouseManager.SetToNull();
            }
        }

        /// <summary>
        /// For an already loaded procedure. It is never treated as a trigger run and keeps the
        /// pager check.
        /// </summary>
        public static void RunProcedure(Procedure procedure, 
            ClientFilters filters, 
            IATOContainer atoContainer,
            bool executeImmediatlyOnFreezeAndDeleteIfUserIsDisconnected)
        {
            RunProcedure(procedure, filters, atoContainer, false, false, executeImmediatlyOnFreezeAndDeleteIfUserIsDisconnected);
        }

        private static void RunProcedure(Procedure procedure, 
            ClientFilters filters, 
            IATOContainer atoContainer,
            Boolean isRunningFromTriggerAndUnattended,
            Boolean ignoreProcedureCheck,
            bool executeImmediatlyOnFreezeAndDeleteIfUserIsDisconnected)
        {
            if (procedure == null) return;

            // If the container is missing or inactive, atoId stays Guid.Empty and tuners stays
            // null, so the runner gets no pages to convert.
            Guid atoId = Guid.Empty;
            List<TunerElement> tuners = null;

            if (atoContainer!=null && atoContainer.IsActive)
            {
                atoId = atoContainer.ID;
                tuners = new List<TunerElement>();
                foreach (ITunerState tunerState in atoContainer.Tuners)
                {
                    // A set pager with a selected entity becomes a TunerElement. An unset pager
                    // with an entity aborts the run unless ignoreProcedureCheck is true, and one
                    // with no entity is ignored. For example, if the first pager is set and the
                    // second is unset with an entity, the message shows and no worker is started.
                    if (tunerState.IsSet && tunerState.SelectedEntity != null)
                    {
                        tuners.Add(new TunerElement(tunerState.DataBaseName, tunerState.SelectedEntity, tunerState.SelectedElement));
                    }
                    else if (!tunerState.IsSet && tunerState.SelectedEntity != null && ! ignoreProcedureCheck)
                    {
                        BoardMessageBox.Show(String.Format(Localize.Me("The Pager '{0}' must be set."), tunerState.SelectedEntity.Extended), Localize.Me("Execution Error"), MessageBoxButton.OK, MessageBoxImage.Exclamation, false);
                        return;
                    }
                }
            }

            // The whole procedure run happens inside DoWork, off the UI thread.
            BoardBackgroundWorker<string, Object> bbw = new BoardBackgroundWorker<string, Object>();
            bbw.DoWork += (sender, dbbwd) =>
            {
                // Read before the run so the capsule's location and path can be stored in the new
                // context, or Undefined and null when no capsule is open.
                Capsule oldCapsule = BoardContext.Current.CurrentCapsule;

                // The mailbox is polled with a delay of 1 when the analyzer says the procedure
                // requires the user's attention, otherwise 5.
                BoardMailboxChecker.Current.PollingDelay = ProcedureAnalyzer.Analyze(BoardContext.Current.CurrentCapsule, procedure, false).RequiresMyAttention ? 1 : 5;

                ClientProcedureRunner cpr = new ClientProcedureRunner(procedure, filters, atoId, tuners);
                cpr.Context.ExecuteImmediatlyOnFreezeAndDeleteIfUserIsDisconnected = executeImmediatlyOnFreezeAndDeleteIfUserIsDisconnected;

                if (isRunningFromTriggerAndUnattended)
                {
                    IsRunningFromTriggerAndUnattended = true;
                    // An unattended trigger run shows no procedure window, since
                    // ShowProcedureRunningWindow skips None.
                    procedure.ProcedureWindowEnum = ProcedureWindowEnum.None;
                }
                cpr.Context.CapsuleLocation = oldCapsule != null ? oldCapsule.Location : LocationEnum.Undefined;
                cpr.Context.CapsulePath = oldCapsule != null ? oldCapsule.Path : null;

                cpr.Run();

            };
            bbw.RunWorkerCompleted += (sender, bbw_RunWorkerCompleted) =>
            {
            };
            // Shows a notification when an exception escapes the worker.
            bbw.RunWorkerFailed += (sender, bbwErrorHandler) =>
            {
                WorkspaceCommands.ShowNotification.Execute(new Notification(String.Format(Localize.Me("The procedure '{0}' failed to execute.)"), procedure.Description), BoardMessageBoxImageEnum.Warning, false), BoardContext.Current.MainWindow);
            };
            bbw.RunWorkerAsync();
        }



        /// <summary>
        /// Resumes a saved procedure context. When asked, it first reopens the capsule and screen
        /// the context last used, and gives up with a message if either cannot be restored. It then
        /// registers the runner under the context guid before starting the worker.
        /// </summary>
        public static void RunFrozenProcedure(ProcedureContext context, bool reopenCapsuleAndScreen)
        {
            // 1. Try to open the same capsule and screen

            if (context != null && context.Procedure != null)
            {
                if (reopenCapsuleAndScreen)
                {
                    // 1.1. Try to open the same capsule
                    if (context.LastCapsuleUsed != null)
                    {
                        // Opening goes through a document reference only when the current capsule
                        // differs. The path is checked again afterwards because the Open command
                        // gives no result of its own.
                        if (BoardContext.Current.CurrentCapsule == null || BoardContext.Current.CurrentCapsule.Path != context.LastCapsuleUsed)
                        {
                            DocumentReference dr = BoardClientUtils.GetDocumentReferenceFromCapsulePath(BoardContext.Current.GetCurrentHostDescription(), context.LastCapsuleUsed);
                            if (dr != null) ApplicationCommands.Open.Execute(dr, null);

                            if (BoardContext.Current.CurrentCapsule == null || BoardContext.Current.CurrentCapsule.Path != context.LastCapsuleUsed)
                            {
                                BoardMessageBox.Show("Cannot load the last capsule used by this procedure.", "Procedure error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                return;
                            }
                        }
                    }

                    // 1.2. Try to open the same screen
                    if (context.LastScreenUsed != System.Guid.Empty)
                    {
                        if (BoardContext.Current.CurrentScreen == null || BoardContext.Current.CurrentScreen.Guid != context.LastScreenUsed)
                        {
                            // The screen must exist in the current capsule's ScreenList before
                            // navigating, and the current screen is checked again after the
                            // command.
                            if (BoardContext.Current.CurrentCapsule == null || !BoardContext.Current.CurrentCapsule.ScreenList.ContainsKey(context.LastScreenUsed))
                            {
                                BoardMessageBox.Show("Cannot load the last screen used by this procedure.", "Procedure error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                return;
                            }

                            GotoScreenParameter newScreen = new GotoScreenParameter();
                            newScreen.Screen = context.LastScreenUsed;
                            WorkspaceCommands.GoToScreenSelf.Execute(newScreen, Application.Current.MainWindow);

                            if (BoardContext.Current.CurrentScreen == null || BoardContext.Current.CurrentScreen.Guid != context.LastScreenUsed)
                            {
                                BoardMessageBox.Show("Cannot load the last screen used by this procedure.", "Procedure error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                return;
                            }
                        }
                    }
                }

                // 2. Create runner and run the procedure
                ClientProcedureRunner cpr = new ClientProcedureRunner(context.Procedure);
                // Replacing the fresh context with the saved one leaves the saved call stack
                // non-empty. Run then resumes where the procedure stopped instead of pushing the
                // first action again.
                cpr.Context = context;

                //Add the procedure in the context procedure map
                BoardContext.Current.ProcedureRunnersContext.Add(context.ContextGuid, cpr);

                BoardBackgroundWorker<string, Object> bbw = new BoardBackgroundWorker<string, Object>();
                bbw.DoWork += (sender, dbbwd) =>
                {
                    BoardMailboxChecker.Current.PollingDelay = ProcedureAnalyzer.Analyze(BoardContext.Current.CurrentCapsule, context.Procedure, false).RequiresMyAttention ? 1 : 5;
                    cpr.Run();
                };
                bbw.RunWorkerCompleted += (sender, bbw_RunWorkerCompleted) =>
                {
                };
                bbw.RunWorkerFailed += (sender, bbwErrorHandler) =>
                {
                    // The Contains check matters because the finally block in Run may already have
                    // removed the entry through ExitProcedure.
                    if (BoardContext.Current.ProcedureRunnersContext.Contains(context.ContextGuid))
                    {
                        BoardContext.Current.ProcedureRunnersContext.Remove(context.ContextGuid);
                    }
                    WorkspaceCommands.ShowNotification.Execute(new Notification(String.Format(Localize.Me("The procedure '{0}' failed to execute"), context.Procedure.Description), BoardMessageBoxImageEnum.Warning, false), BoardContext.Current.MainWindow);
                };
                bbw.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Used only for resuming. The context set here is replaced by the saved one right after
        /// construction.
        /// </summary>
        private ClientProcedureRunner(Procedure procedure)
            :base()
        {
            this.Context.Procedure = procedure;
        }

        /// <summary>
        /// The runner works on a clone of the caller's filters, and the pager selections are turned
        /// into pages on that clone.
        /// </summary>
        public ClientProcedureRunner(Procedure procedure, ClientFilters currentFilters, Guid atoContainer, IEnumerable<TunerElement> tuners)
            : base()
        {
            this.Context.ATOContainer = atoContainer;
            this.Context.Procedure = procedure;
            this.Context.Filters = Cloner.Clone<ClientFilters>(currentFilters);
            ClientFilters.ConvertTunersIntoPages(this.Context.Filters, tuners);
        }

        /// <summary>
        /// Returns false when the action has no side, or is peer-side while server execution is
        /// preferred. It also returns false when a simple action is delegated to another user; for
        /// example, delegated user "b" with current user "a" gives false and the procedure freezes.
        /// An empty delegated user lets anyone run it.
        /// </summary>
        private static bool CanExecuteNextStep(ProcedureContext context, Procedures.Action.IAction action, string currentUser,bool executeOnServerWhenPossible)
        {
            ProcedureExecutionSide actionSide = action.GetProcedureExecutionSide();

            if (actionSide == ProcedureExecutionSide.noSide ||
                (actionSide == ProcedureExecutionSide.peerSide && executeOnServerWhenPossible) )

                return false;

            if (action is ISimpleAction)
            {
                ISimpleAction sa = (ISimpleAction)action;
                if (!String.IsNullOrEmpty(sa.DelegatedUser) && sa.DelegatedUser != currentUser)
                    return false;
            }
            return true;
        }


        private void ShowProcedureRunningWindow()
        {
            // Opens the running window for this context guid unless the procedure asks for no
            // window.
            if (this.Context.Procedure.ProcedureWindowEnum != ProcedureWindowEnum.None)
            {
                OpenProcedureWindowParameter parameter = new OpenProcedureWindowParameter { ID = this.Context.ContextGuid, ProcedureWindowEnum = this.Context.Procedure.ProcedureWindowEnum };
                WorkspaceCommands.OpenProcedureRunningWindow.Execute(parameter, BoardContext.Current.MainWindow);
            }
        }

        /// <summary>
        /// The default run does not prefer server execution and uses the current session.
        /// </summary>
        public override void Run()
        {
            Run(false);
        }

        public void Run(bool executeOnServerWhenPossible)
        {
            Run(executeOnServerWhenPossible, BoardContext.Current.SessionID);
        }

        public void Run(bool executeOnServerWhenPossible, Guid sessionId)
        {
            Context.ProcedureExecutionSide = ProcedureExecutionSide.clientSide;
            IAction action = null;

            //Initialization
            try
            {
                Context.SessionID = sessionId;

                // Only a fresh run computes the fast-disconnect flag. Resumed runs leave it at
                // false.
                if (Context.CallStack.Count == 0)
                {
                    m_CloseClientOnUnattendedAndCompatibleProcedure = String.IsNullOrEmpty(ProcedureAnalyzer.Analyze(BoardContext.Current.CurrentCapsule, Context.Procedure, false).CantDoFastDisconnectWhenUnattendedReason);
                }
                BoardContext.Current.ProcedureRunnersContext.Add(Context.ContextGuid, this);
                BoardContext.Current.NotifyProcedureRunners();

                // Cleared so that only the dictionary versions recorded at freeze time travel with
                // the context.
                Context.DataDictionaryVersions.Clear();

                string username = BoardContext.Current.GetCurrentUsername();
                // A checkpoint is saved before the first step, then at most once every 10 seconds
                // during the run.
                if (Context.Procedure.ProcedureBehaviour != ProcedureBehaviours.Immediate)
                    UpdateCheckpointProcedure();

                DateTime lastCheckpointTime = DateTime.Now;

                if (Context.CallStack.Count == 0)
                {
                    // A fresh run starts from the first element of the procedure's data model.
                    Context.CallStack.Push((IAction)Context.Procedure.AdvancedObservableDataModel.ObservableDataModel[0]);
                }

                IsInitialized = true;
                while (Context.CallStack.Count > 0)
                {
                    // Fetch next action from the stack
                    action = GetNextActionOnTheStack();
                    // A null entry is skipped, and the loop keeps going until the stack is empty.
                    if (action != null)
                    {
                        // If action cannot be executed on client, then freeze the procedure and stop execution
                        if (!CanExecuteNextStep(Context, action, username,executeOnServerWhenPossible))
                        {
                            if (action.IsBreakpointEnabled)
                            {
                                Context.LastBreakpointedAction = action.ID;
                            }

                            // The action is pushed back so that the server resumes at this same
                            // step.
                            Context.CallStack.Push(action);

                            // Only loaded dictionaries with a non-empty cache version are
                            // recorded.
                            foreach (KeyValuePair<String, DataDictionary> pair in BoardContext.Current.GetLoadedDictionaries())
                            {
                                string dictionaryName = pair.Key;
                                string cacheVersion = pair.Value.CacheVersion;

                                if (!String.IsNullOrEmpty(cacheVersion))
                                {
                                    Context.DataDictionaryVersions.Add(dictionaryName, cacheVersion);    
                                }                            
                            }

                            // The window is queued on the UI dispatcher without waiting, and only
                            // when a WPF Application exists.
                            if (Application.Current!=null)
                                BoardContext.Current.UIDispatcher.BeginInvoke(DispatcherPriority.Normal, new InvokeCallbackDelegate(ShowProcedureRunningWindow));

                            RunFrozenProcedureOnServer();
                            
                            BoardContext.Current.ProcedureRunnersContext.ProceduresRunningOnServer++;
                            
                            BoardContext.Current.NotifyProcedureRunners();
                            
                            // This return still goes through finally, so ExitProcedure unregisters
                            // this runner and may delete its checkpoint after the handoff.
                            return;
                        }

                        ProcedureActionResponse response = action.Execute(Context);
                        // ProcessActionResponse pushes the next action, which drives the loop.
                        ProcessActionResponse(action, response);

                        if (action.SaveContextAfterExecution && Context.Procedure.ProcedureBehaviour != ProcedureBehaviours.Immediate)
                        {
                            // The checkpoint is throttled. For example, 12 seconds since the last
                            // save triggers a save and resets the timer, while 8 seconds skips it.
                            TimeSpan elapsedLastCheckpointTime = DateTime.Now - lastCheckpointTime;
                            if (elapsedLastCheckpointTime.TotalSeconds > 10)
                            {
                                UpdateCheckpointProcedure();
                                lastCheckpointTime = DateTime.Now;
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                BoardClientException cex = ExceptionManagement.PackServerException(exception, null);

                // Names the failing step by row position and name, for example "3. Name", or uses
                // an empty string if no action was fetched yet.
                String lastAction = ((action != null) ? Context.Procedure.GetRowPosition(action) + ". " + action.Name : String.Empty);

                ReportFailedProcedure(lastAction, cex);
            }
            finally
            {
                // Runs on success, failure and freeze alike, so registration cleanup and the
                // shutdown check always happen.
                IsInitialized = true;
                ExitProcedure();
            }
        }

        /// <summary>
        /// Virtual, so a subclass can change how failures are reported without touching the loop.
        /// </summary>
        protected virtual void ReportFailedProcedure(string lastAction, BoardClientException cex)
        {
            BoardServerInterface.BoardServerInterface.ReportFailedProcedure(
                Context.ContextGuid,
                Context.Procedure.Description,
                DateTime.Now.ToString(),
                lastAction,
                cex.Message);
        }

        /// <summary>
        /// Sends the full serialized context, including the call stack and dictionary versions, so
        /// the server can continue the run.
        /// </summary>
        protected virtual void RunFrozenProcedureOnServer()
        {
            BoardServerInterface.BoardServerInterface.RunFrozenProcedure(SerializationHelper.SerializeProcedureContextToString(Context));
        }

        protected virtual void UpdateCheckpointProcedure()
        {
            BoardServerInterface.BoardServerInterface.UpdateCheckpointProcedure(SerializationHelper.SerializeProcedureContextToString(Context));
        }

        protected virtual void DeleteCheckpointProcedure()
        {
            BoardServerInterface.BoardServerInterface.DeleteCheckpointProcedure(Context.ContextGuid);
        }

        /// <summary>
        /// A server response assumes the action is an ISimpleAction; any other action type with a
        /// server response makes the cast throw. A null next action means the current branch has
        /// ended, and the loop continues with whatever is left on the stack.
        /// </summary>
        protected override void ProcessActionResponse(Procedures.Action.IAction action,  ProcedureActionResponse response)
        {
            // Run server response if any
            if (response.ServerResponse != null)
            {
                ITaskRequest tr = new ResponseTaskRequest(
                       Context,
                        ((ISimpleAction)action).DatabaseName,
                       response.ServerResponse );
                        tr.Execute();
            }

            // Put next action on the stack
            if (response.NextAction != null)
            {
                Context.CallStack.Push(response.NextAction);
            }
        }

        protected void ExitProcedure()
        {            
            BoardContext.Current.ProcedureRunnersContext.Remove(Context.ContextGuid);

            BoardContext.Current.NotifyProcedureRunners();

            // The checkpoint is deleted only while connected and only for non-Immediate
            // procedures, the same ones that created it.
            if (BoardContext.Current.IsConnected)
            {
                if (Context.Procedure.ProcedureBehaviour != ProcedureBehaviours.Immediate)
                    DeleteCheckpointProcedure();
            }

            // The shutdown check passes this runner's fast-disconnect flag.
            ShutdownIfAllowed(m_CloseClientOnUnattendedAndCompatibleProcedure);
        }

        /// <summary>
        /// Never forces shutdown while procedures still run on the server.
        /// </summary>
        public static void ShutdownIfAllowed()
        {
            ShutdownIfAllowed(false);
        }

        private static void ShutdownIfAllowed(bool closeClientOnUnattendedAndCompatibleProcedure)
        {
            // Shutdown needs either no procedures on the server or the forcing flag. It also needs
            // no client runners left, an unattended startup and a trigger-started run.
            if (BoardContext.Current.ProcedureRunnersContext.ProceduresRunningOnServer == 0 || closeClientOnUnattendedAndCompatibleProcedure)
            {
                if (BoardContext.Current.ProcedureRunnersContext.ClientProcedureRunnersCount() == 0 && BoardContext.Current.StartupParameters.Unattended && IsRunningFromTriggerAndUnattended)
                {
                    // Runs synchronously on the UI thread. When connected, it stops the mailbox
                    // checker and lock manager before disconnecting, then closes the capsule in
                    // every case.
                    BoardContext.Current.UIDispatcher.Invoke(DispatcherPriority.Normal, new DispatcherOperationCallback(
                        delegate
                        {
                            if (BoardContext.Current.IsConnected)
                            {
                                BoardMailboxChecker.Current.Stop();
                                LockManager.Current.ForceStop();
                                BoardServerInterface.BoardServerInterface.Disconnect();
                            }

                            WorkspaceCommands.CloseCapsule.Execute(null, BoardContext.Current.MainWindow);
                            
                            return null;
                        }
                        ), null);
                }
            }
        }

        /// <summary>
        /// Signature used to queue ShowProcedureRunningWindow on the dispatcher.
        /// </summary>
        delegate void InvokeCallbackDelegate();

    }
}
