/*
 * Drives procedures through the shared server interface: it builds procedures from groups of
 * logging actions, then runs them frozen on the server, writes and deletes checkpoints, reports
 * failures, handles mailbox messages, makes batch runs and analyzes them. The tests share
 * BoardContext.Current, BoardMailboxChecker.Current, the static server interface and
 * TestAction.Log, so each test sets its own session and either clears the log or matches messages
 * only by its own session or context GUID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardBaseClasses;
using BoardSharedStructures;
using BoardUtilities;
using Procedures;
using Procedures.Action;
using Xunit;

namespace BoardClientLibrary.Tests
{
    /// <summary>
    /// An action that notes its name in Log when it runs, or fails.
    /// </summary>
    [Serializable]
    internal class TestAction : ISimpleAction
    {
        /// <summary>
        /// One list shared by every instance and test; writes lock the list itself, and a test that
        /// reads it clears it first.
        /// </summary>
        public static readonly List<string> Log = new List<string>();

        public Guid ID { get; set; } = Guid.NewGuid();
        public string Name { get; set; }
        public string DatabaseName { get; set; }
        public string DelegatedUser { get; set; }
        public bool IsSecurityCritical { get; set; }
        public bool IsBreakpointEnabled { get; set; }
        public bool SaveContextAfterExecution { get; set; }
        /// <summary>
        /// Defaults to peerSide; tests set clientSide to get a procedure that needs the client,
        /// which makes a frozen run post a FrozenProcedureMessage and makes the analyzer ask for
        /// attention.
        /// </summary>
        public ProcedureExecutionSide Side { get; set; } = ProcedureExecutionSide.peerSide;
        /// <summary>
        /// When set, Execute throws before logging, so a failing action never shows in Log and its
        /// error text is "&lt;Name&gt; went wrong".
        /// </summary>
        public bool Fails { get; set; }
        /// <summary>
        /// Holds any object; the serialization test puts a StringBuilder here to make the context
        /// fail its round trip.
        /// </summary>
        public object Note { get; set; }

        public ProcedureExecutionSide GetProcedureExecutionSide()
        {
            return Side;
        }

        public ProcedureActionResponse Execute(ProcedureContext context)
        {
            if (Fails)
            {
                throw new InvalidOperationException(Name + " went wrong");
            }
            lock (Log)
            {
                Log.Add(Name);
            }
            return new ProcedureActionResponse();
        }
    }

    public class ProcedureTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this runs before each one. Every test
        /// therefore gets a fresh session GUID, and the polling delay starts at 5 so a test can see
        /// it drop to 1 once a message is handled.
        /// </summary>
        public ProcedureTests()
        {
            BoardContext.Current.IsConnected = true;
            BoardContext.Current.SessionID = Guid.NewGuid();
            BoardMailboxChecker.Current.PollingDelay = 5;
        }

        /// <summary>
        /// Each params array becomes one ActionsGroup, in order. The fixed name "Close" and
        /// description "Close month" are the texts that the message and service assertions look
        /// for.
        /// </summary>
        private static Procedure NewProcedure(params ISimpleAction[][] groups)
        {
            var procedure = new Procedure { Name = "Close", Description = "Close month", DefaultDatabase = "Sales", ProcedureType = ProcedureType.Database };
            foreach (var actions in groups)
            {
                var group = new ActionsGroup();
                foreach (var action in actions)
                {
                    group.ObservableCollection.Add(action);
                }
                procedure.AdvancedObservableDataModel.ObservableDataModel.Add(group);
            }
            return procedure;
        }

        [Fact]
        public void ANewDataDictionaryMessageReloadsThatDictionary()
        {
            BoardServerInterface.BoardServerInterface.Load(new BoardServerInterface.ServerDatabase("Budget", new DataDictionary()));
            var before = BoardContext.Current.GetDataDictionary("Budget");
            var changed = new DataDictionary();
            // Loading a changed dictionary into the server leaves the client's copy untouched;
            // only the message handling below makes it fetch the new one.
            BoardServerInterface.BoardServerInterface.Load(new BoardServerInterface.ServerDatabase("Budget", changed));
            Assert.Same(before, BoardContext.Current.GetDataDictionary("Budget"));

            ProcedureHelper.ExecuteNewDataDictionary(new NewDataDictionaryMessage { DbName = "Budget" });

            Assert.Same(changed, BoardContext.Current.GetDataDictionary("Budget"));
            // Handling the message also sets the mailbox polling delay to 1, down from the 5 set
            // in the constructor.
            Assert.Equal(1, BoardMailboxChecker.Current.PollingDelay);
        }

        /// <summary>
        /// A runner whose server calls the tests make, as its run does at each point.
        /// </summary>
        private class Runner : ClientProcedureRunner
        {
            /// <summary>
            /// Copies the current session so that server messages carry it, and pushes the first
            /// group so that a frozen run starts from it.
            /// </summary>
            public Runner(Procedure procedure)
                : base(procedure, null, Guid.Empty, null)
            {
                Context.SessionID = BoardContext.Current.SessionID;
                Context.CallStack.Push(procedure.AdvancedObservableDataModel.ObservableDataModel[0]);
            }

            public void Freeze() { RunFrozenProcedureOnServer(); }
            public void Checkpoint() { UpdateCheckpointProcedure(); }
            public void DropCheckpoint() { DeleteCheckpointProcedure(); }
            public void Fail(string lastAction, string message) { ReportFailedProcedure(lastAction, new BoardClientException(message)); }
        }

        [Fact]
        public void AFrozenProcedureRunsOnTheServerFromItsCallStackAndStops()
        {
            TestAction.Log.Clear();
            // Two groups holding three actions; the frozen run must go through both groups in
            // order and then post a stopped message for this session.
            var runner = new Runner(NewProcedure(new[] { new TestAction { Name = "load" }, new TestAction { Name = "calc" } }, new[] { new TestAction { Name = "mail" } }));

            runner.Freeze();

            Assert.Equal(new[] { "load", "calc", "mail" }, TestAction.Log);
            Assert.Contains(BoardServerInterface.BoardServerInterface.GetMessages().OfType<CurrentProcedureStoppedMessage>(), m => m.SessionID == runner.Context.SessionID);
        }

        [Fact]
        public void ACheckpointIsWrittenReadBackAndDeleted()
        {
            var runner = new Runner(NewProcedure(new[] { new TestAction { Name = "load" } }));

            // The checkpoint is stored under the context GUID.
            runner.Checkpoint();
            var readBack = SerializationHelper.DeserializeProcedureContextFromString(BoardServerInterface.BoardServerInterface.GetCheckpointProcedure(runner.Context.ContextGuid));
            Assert.Equal("Close month", readBack.Procedure.Description);
            // The read-back call-stack top is the very object held as the procedure's first group,
            // so the round trip keeps shared references, not just equal copies.
            Assert.Same(readBack.Procedure.AdvancedObservableDataModel.ObservableDataModel[0], readBack.CallStack.Peek());

            runner.DropCheckpoint();
            Assert.Null(BoardServerInterface.BoardServerInterface.GetCheckpointProcedure(runner.Context.ContextGuid));
        }

        [Fact]
        public void AContextReadsBackWithItsFiltersButNotWithATypeBoardDoesNotWrite()
        {
            var runner = new Runner(NewProcedure(new[] { new TestAction { Name = "load" } }));
            runner.Context.Filters = new ClientFilters();
            runner.Context.Filters.Selections.Add("Sales", new List<UserSelection> { UserSelection.Create(2, UserSelectionMode.Include, PagerActionEnum.None, new List<int> { 7 }) });

            // A selection of element 7 in the Sales filters survives serializing and reading back.
            var readBack = SerializationHelper.DeserializeProcedureContextFromString(SerializationHelper.SerializeProcedureContextToString(runner.Context));
            Assert.Equal(7, readBack.Filters.GetSelection("Sales").Single().ElementsList.Single().ElementIdx);

            runner.Context.CallStack.Push(new TestAction { Name = "mail", Note = new System.Text.StringBuilder("Sales") });
            // With a StringBuilder reachable from the call stack, serializing and reading back
            // together throw SerializationException.
            Assert.Throws<System.Runtime.Serialization.SerializationException>(() => SerializationHelper.DeserializeProcedureContextFromString(SerializationHelper.SerializeProcedureContextToString(runner.Context)));
        }

        [Fact]
        public void AFailedProcedureIsReportedWithItsLastAction()
        {
            var runner = new Runner(NewProcedure(new[] { new TestAction { Name = "load" } }));

            runner.Fail("1. load", "No such file");

            var failed = BoardServerInterface.BoardServerInterface.GetMessages().OfType<FailedProcedureMessage>().Single(m => m.ContextID == runner.Context.ContextGuid);
            // The text between this prefix and the suffix below is not checked, so only the
            // description, the last action and the error message are pinned down.
            Assert.StartsWith("Close month failed at ", failed.Message);
            Assert.EndsWith("(1. load): No such file", failed.Message);
        }

        /// <summary>
        /// Records each server call as one string. Checkpoint and frozen calls deserialize the
        /// context and log the procedure Name ("Close"), while the failure call logs the
        /// description it is given ("Close month").
        /// </summary>
        private class RecordingService : IProcedureServerService
        {
            public readonly List<string> Calls = new List<string>();

            public void ReportFailedProcedure(Guid contextGuid, string description, string time, string lastAction, string message) { Calls.Add("failed " + description + " " + lastAction + " " + message); }
            public void RunFrozenProcedure(string serializedContext) { Calls.Add("frozen " + SerializationHelper.DeserializeProcedureContextFromString(serializedContext).Procedure.Name); }
            public void UpdateCheckpointProcedure(string serializedContext) { Calls.Add("checkpoint " + SerializationHelper.DeserializeProcedureContextFromString(serializedContext).Procedure.Name); }
            public void DeleteCheckpointProcedure(Guid contextGuid) { Calls.Add("delete " + contextGuid); }
        }

        /// <summary>
        /// Passes the service to the base, so the same protected server calls used by Runner go to
        /// this backend instead.
        /// </summary>
        private class ServiceRunner : ServerServiceProcedureRunner
        {
            public ServiceRunner(IProcedureServerService service, Procedure procedure)
                : base(service, procedure, null, Guid.Empty, null)
            {
            }

            public void CallTheServer()
            {
                UpdateCheckpointProcedure();
                RunFrozenProcedureOnServer();
                ReportFailedProcedure("1. load", new BoardClientException("No such file"));
                DeleteCheckpointProcedure();
            }
        }

        [Fact]
        public void AnotherBackendTakesTheRunnersServerCalls()
        {
            var service = new RecordingService();
            var runner = new ServiceRunner(service, NewProcedure(new[] { new TestAction { Name = "load" } }));

            runner.CallTheServer();

            // The calls arrive in the order made, and none of them reaches the default server
            // store, whose checkpoint stays absent.
            Assert.Equal(new[] { "checkpoint Close", "frozen Close", "failed Close month 1. load No such file", "delete " + runner.Context.ContextGuid }, service.Calls);
            Assert.Null(BoardServerInterface.BoardServerInterface.GetCheckpointProcedure(runner.Context.ContextGuid));
        }

        [Fact]
        public void AMessageWithoutAHandlerIsRefused()
        {
            // Through the generic dispatcher this message type throws BoardClientException, unlike
            // the direct ProcedureHelper call in the dictionary test.
            Assert.Throws<BoardClientException>(() => MessaggeHelper.ExecuteMessage(new NewDataDictionaryMessage { DbName = "Sales" }));
        }

        [Fact]
        public void AFrozenProcedureMessageWhoseContextIsGoneIsDeleted()
        {
            // A client-side action makes Freeze post a FrozenProcedureMessage and store the frozen
            // procedure; the store entry is deleted before the message is handled.
            var runner = new Runner(NewProcedure(new[] { new TestAction { Name = "ask", Side = ProcedureExecutionSide.clientSide } }));
            runner.Freeze();
            var frozen = BoardServerInterface.BoardServerInterface.GetMessages().OfType<FrozenProcedureMessage>().Single(m => m.ContextID == runner.Context.ContextGuid);
            Assert.NotNull(BoardServerInterface.BoardServerInterface.GetFrozenProcedure(frozen.ContextID));
            BoardServerInterface.BoardServerInterface.DeleteFrozenProcedure(frozen.ContextID);

            MessaggeHelper.ExecuteMessage(frozen);

            // Handling a message whose frozen procedure is gone removes the message and still sets
            // the polling delay to 1.
            Assert.DoesNotContain(BoardServerInterface.BoardServerInterface.GetMessages(), m => m.Guid == frozen.Guid);
            Assert.Equal(1, BoardMailboxChecker.Current.PollingDelay);
        }

        [Fact]
        public void TheMailboxGoesOnAfterARefusedMessage()
        {
            var runner = new Runner(NewProcedure(new[] { new TestAction { Name = "ask", Side = ProcedureExecutionSide.clientSide } }));
            // The failure message is posted before the frozen one, whose stored procedure is then
            // deleted, so the checker has both to get through.
            runner.Fail("1. ask", "No such file");
            runner.Freeze();
            BoardServerInterface.BoardServerInterface.DeleteFrozenProcedure(runner.Context.ContextGuid);
            var frozen = BoardServerInterface.BoardServerInterface.GetMessages().OfType<FrozenProcedureMessage>().Single(m => m.ContextID == runner.Context.ContextGuid);
            BoardMailboxChecker.Current.PollingDelay = 1;

            BoardMailboxChecker.Current.Start(MessaggeHelper.ExecuteMessage);
            // Polls for up to 50 times 100 ms, about five seconds, and stops early once the frozen
            // message is gone. Stop runs before the assertion so the checker does not outlive the
            // test.
            for (int i = 0; i < 50 && BoardServerInterface.BoardServerInterface.GetMessages().Any(m => m.Guid == frozen.Guid); i++)
            {
                System.Threading.Thread.Sleep(100);
            }
            BoardMailboxChecker.Current.Stop();

            Assert.DoesNotContain(BoardServerInterface.BoardServerInterface.GetMessages(), m => m.Guid == frozen.Guid);
        }

        [Fact]
        public void ABatchRunOfAProcedureTheDatabaseDoesNotHaveReportsItAndEnds()
        {
            var errors = new List<Exception>();

            // The missing procedure comes back as one error through the callback, with no
            // exception thrown.
            SyncronousProcedureRunner.RunProcedure("Missing", "Sales", errors.Add);

            Assert.Equal("Procedure not found", errors.Single().Message);
        }

        [Fact]
        public void ABatchRunOfAProcedureThatFailsOnTheServerReportsItAndEndsWithoutSuccess()
        {
            var runner = new Runner(NewProcedure(new[] { new TestAction { Name = "load", Fails = true } }));
            // The action throws on the server, so the run fails before WaitCompletion is called.
            runner.Freeze();
            var errors = new List<Exception>();
            var output = new System.IO.StringWriter();
            var console = Console.Out;
            // WaitCompletion is private and writes to the console, so the output is captured, and
            // the finally block restores the console even if Invoke throws.
            Console.SetOut(output);
            try
            {
                typeof(SyncronousProcedureRunner).GetMethod("WaitCompletion", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                    .Invoke(null, new object[] { runner.Context, (Action<Exception>)errors.Add });
            }
            finally
            {
                Console.SetOut(console);
            }

            Assert.Equal("load went wrong", errors.Single().Message);
            Assert.DoesNotContain("Job completed successfully", output.ToString());
            // A failed run posts no stopped message for this session, and the action's own error
            // text is passed to the callback.
            Assert.DoesNotContain(BoardServerInterface.BoardServerInterface.GetMessages().OfType<CurrentProcedureStoppedMessage>(), m => m.SessionID == runner.Context.SessionID);
        }

        [Fact]
        public void ReleasingAProcedureOfACapsuleNotYetSavedHasNoLockToRelease()
        {
            // No assertion: the test passes as long as releasing a procedure of a new, unsaved
            // Capsule does not throw.
            LockManager.Current.RemoveProcedure(new Capsule(), new CoreProcedure("Load", "Load", "Sales", ProcedureType.Capsule));
        }

        [Fact]
        public void AProcedureWithAnActionForTheClientNeedsItsAttention()
        {
            // With false as the last argument, a procedure of server-side actions needs no
            // attention and gives no reason; adding one clientSide action needs attention and
            // names that action in the reason.
            var serverOnly = ProcedureAnalyzer.Analyze(null, NewProcedure(new[] { new TestAction { Name = "load" } }), false);
            var withClient = ProcedureAnalyzer.Analyze(null, NewProcedure(new[] { new TestAction { Name = "load" }, new TestAction { Name = "ask", Side = ProcedureExecutionSide.clientSide } }), false);

            Assert.False(serverOnly.RequiresMyAttention);
            Assert.Null(serverOnly.CantDoFastDisconnectWhenUnattendedReason);
            Assert.True(withClient.RequiresMyAttention);
            Assert.Equal("The action 'ask' runs on the client.", withClient.CantDoFastDisconnectWhenUnattendedReason);
        }
    }
}
