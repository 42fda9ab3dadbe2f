using System;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using Procedures.Action;

namespace Procedures
{
    /// <summary>
    /// A procedure: its header and its actions, in groups.
    /// </summary>
    [DataContract]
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
    }

    /// <summary>
    /// The action groups of a procedure, in running order.
    /// </summary>
    [DataContract]
    public class AdvancedObservableDataModel
    {
        [DataMember]
        public ObservableCollection<ActionsGroup> ObservableDataModel { get; set; } = new ObservableCollection<ActionsGroup>();
    }

    /// <summary>
    /// A group of actions of a procedure.
    /// </summary>
    [DataContract]
    public class ActionsGroup
    {
        [DataMember]
        public ObservableCollection<ISimpleAction> ObservableCollection { get; set; } = new ObservableCollection<ISimpleAction>();
    }
}
