using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using Procedures.Action;
using Procedures.ProceduresWindows;

namespace Procedures
{
    /// <summary>
    /// A procedure: its header and its actions, in groups.
    /// </summary>
    [DataContract]
    [Serializable]
    public class Procedure
    {
        private AdvancedObservableDataModel _advancedObservableDataModel;

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string DefaultDatabase { get; set; }

        [DataMember]
        public ProcedureType ProcedureType { get; set; }

        [DataMember]
        public AdvancedObservableDataModel AdvancedObservableDataModel
        {
            get { return _advancedObservableDataModel ?? (_advancedObservableDataModel = new AdvancedObservableDataModel()); }
            set { _advancedObservableDataModel = value; }
        }

        /// <summary>
        /// The window shown while the procedure runs.
        /// </summary>
        [DataMember]
        public ProcedureWindowEnum ProcedureWindowEnum { get; set; }

        [DataMember]
        public ProcedureBehaviours ProcedureBehaviour { get; set; }

        /// <summary>
        /// The row of an action in the procedure, counted from 1 across its groups; 0 when the action is not one of its rows.
        /// </summary>
        public int GetRowPosition(IAction action)
        {
            return AdvancedObservableDataModel.ObservableDataModel.SelectMany(g => g.ObservableCollection).ToList().IndexOf(action as ISimpleAction) + 1;
        }
    }

    /// <summary>
    /// The action groups of a procedure, in running order.
    /// </summary>
    [DataContract]
    [Serializable]
    public class AdvancedObservableDataModel
    {
        [DataMember]
        public ObservableCollection<ActionsGroup> ObservableDataModel { get; set; } = new ObservableCollection<ActionsGroup>();
    }

    /// <summary>
    /// A group of actions of a procedure. Run as an action, it puts its actions on the call stack, above the group after it.
    /// </summary>
    [DataContract]
    [Serializable]
    public class ActionsGroup : IAction
    {
        [DataMember]
        public ObservableCollection<ISimpleAction> ObservableCollection { get; set; } = new ObservableCollection<ISimpleAction>();

        [DataMember]
        public Guid ID { get; set; }

        [DataMember]
        public string Name { get; set; }

        public bool IsBreakpointEnabled
        {
            get { return false; }
        }

        public bool SaveContextAfterExecution
        {
            get { return false; }
        }

        public ProcedureExecutionSide GetProcedureExecutionSide()
        {
            return ProcedureExecutionSide.peerSide;
        }

        public ProcedureActionResponse Execute(ProcedureContext context)
        {
            var groups = context.Procedure.AdvancedObservableDataModel.ObservableDataModel;
            int next = groups.IndexOf(this) + 1;
            if (next < groups.Count)
            {
                context.CallStack.Push(groups[next]);
            }

            foreach (var action in ObservableCollection.Reverse())
            {
                context.CallStack.Push(action);
            }

            return new ProcedureActionResponse();
        }
    }
}
