using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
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
        public static readonly List<string> Log = new List<string>();

        public Guid ID { get; set; } = Guid.NewGuid();
        public string Name { get; set; }
        public string DatabaseName { get; set; }
        public string DelegatedUser { get; set; }
        public bool IsSecurityCritical { get; set; }
        public bool IsBreakpointEnabled { get; set; }
        public bool SaveContextAfterExecution { get; set; }
        public ProcedureExecutionSide Side { get; set; } = ProcedureExecutionSide.peerSide;
        public bool Fails { get; set; }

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
        // The user interface's dispatcher runs on a thread of its own, so that no test thread gets one
        private static readonly Dispatcher UiDispatcher = StartDispatcher();

        private static Dispatcher StartDispatcher()
        {
            Dispatcher dispatcher = null;
            using (var started = new ManualResetEventSlim())
            {
                new Thread(() => { dispatcher = Dispatcher.CurrentDispatcher; started.Set(); Dispatcher.Run(); }) { IsBackground = true }.Start();
                started.Wait();
            }
            return dispatcher;
        }

        public ProcedureTests()
        {
            BoardContext.Current.UIDispatcher = UiDispatcher;
            BoardContext.Current.IsConnected = true;
            BoardContext.Current.SessionID = Guid.NewGuid();
            BoardMailboxChecker.Current.PollingDelay = 5;
        }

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

        private static bool InMailbox(MailboxMessage message)
        {
            return BoardServerInterface.BoardServerInterface.GetMessages().Any(m => m.Guid == message.Guid);
        }

        [Fact]
        public void ANewDataDictionaryMessageReloadsThatDictionary()
        {
            BoardServerInterface.BoardServerInterface.Load(new BoardServerInterface.ServerDatabase("Budget", new DataDictionary()));
            var before = BoardContext.Current.GetDataDictionary("Budget");
            var changed = new DataDictionary();
            BoardServerInterface.BoardServerInterface.Load(new BoardServerInterface.ServerDatabase("Budget", changed));
            Assert.Same(before, BoardContext.Current.GetDataDictionary("Budget"));

            ProcedureHelper.ExecuteNewDataDictionary(new NewDataDictionaryMessage { DbName = "Budget" });

            Assert.Same(changed, BoardContext.Current.GetDataDictionary("Budget"));
            Assert.Equal(1, BoardMailboxChecker.Current.PollingDelay);
        }
    }
}
