/*
 * Holds the editable state of a valet setup as bindable objects. ValetModel keeps the source
 * settings (file, connection string, encoding, statement, table, database) together with a column
 * list, a preview table, alerts and relationship lists, and raises PropertyChanged whenever a
 * notifying property is assigned. ValetColumn wraps one server-side column parameter set and
 * copies its values in Create. RelationshipItem links columns into a parent/child tree, and
 * RelationshipPair stores one parent/child link with an Active flag. Derived properties such as
 * Cubes, Entities, IsBigData, IsRoot and BoardName are recomputed on each read, so the setters
 * they depend on also raise their names.
 */
namespace BoardClientLibrary.Valet
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Linq;
    using BoardSharedStructures;
    using ValetSharedStructures.TYPES_VLT;

    /// <summary>
    /// The event field is excluded from serialization, so a deserialized model has no
    /// PropertyChanged subscribers until listeners attach again.
    /// </summary>
    [Serializable]
    public class ValetModel : INotifyPropertyChanged
    {
        protected string m_FileName;
        protected bool m_IsRemoteFile;
        protected bool m_IsLocalFile;
        protected string m_ConnectionString;
        /// <summary>
        /// m_Encoding, m_EncodingDetectedFromFile and m_BoardConnectorQuery are public fields.
        /// Writing them directly skips the matching setter and raises no PropertyChanged. Encoding
        /// reads utf-8 until another value is assigned.
        /// </summary>
        public string m_Encoding = "utf-8";
        public bool m_EncodingDetectedFromFile;

        protected string m_Statement;
        protected string m_TableName;
        protected bool m_FlatMode = true;

        protected string m_SelectedDatabase;
        protected int m_RecordCount;

        public BoardConnectorQuery m_BoardConnectorQuery;

        private IEnumerable<ValetColumn> m_Columns;
        private DataTable m_DataPreview;
        private ValetClass m_ServerValet;

        /// <summary>
        /// Gives Columns, both relationship lists and Alerts empty, non-null starting values, so
        /// Cubes and Entities can be read straight away.
        /// </summary>
        public ValetModel()
        {
            this.Columns = new System.Collections.ObjectModel.ObservableCollection<ValetColumn>();
            this.RelationshipsHierarchy = new List<RelationshipItem>();
            this.RelationshipPairs = new List<RelationshipPair>();
            this.Alerts = new List<string>();
            this.IsBigData = true;
        }

        public virtual string FileName
        {
            get { return this.m_FileName; }
            set
            {
                this.m_FileName = value;
                this.NotifyPropertyChanged("FileName");
            }
        }
        
        public virtual bool IsRemoteFile
        {
            get { return this.m_IsRemoteFile; }
            set
            {
                this.m_IsRemoteFile = value;
                this.NotifyPropertyChanged("IsRemoteFile");
            }
        }

        public virtual bool IsLocalFile
        {
            get { return this.m_IsLocalFile; }
            set
            {
                this.m_IsLocalFile = value;
                this.NotifyPropertyChanged("IsLocalFile");
            }
        }

        public virtual string ConnectionString
        {
            get { return this.m_ConnectionString; }
            set
            {
                this.m_ConnectionString = value;
                this.NotifyPropertyChanged("ConnectionString");
            }
        }
        
        public virtual string Encoding
        {
            get { return this.m_Encoding; }
            set
            {
                this.m_Encoding = value;
                this.NotifyPropertyChanged("Encoding");
            }
        }

        public virtual bool EncodingDetectedFromFile
        {
            get { return m_EncodingDetectedFromFile; }
            set
            {
                this.m_EncodingDetectedFromFile = value;
                this.NotifyPropertyChanged("EncodingDetectedFromFile");
            }
        }

        /// <summary>
        /// Assigning a statement always clears TableName afterwards, which raises its own TableName
        /// notification. Listeners for Statement run first and still see the previous TableName.
        /// </summary>
        public virtual string Statement
        {
            get { return this.m_Statement; }
            set
            {
                this.m_Statement = value;
                this.NotifyPropertyChanged("Statement");
                this.TableName = null;
            }
        }

        public virtual string TableName
        {
            get { return this.m_TableName; }
            set
            {
                this.m_TableName = value;
                this.NotifyPropertyChanged("TableName");
            }
        }

        /// <summary>
        /// Unlike the other settings, assigning FlatMode raises no PropertyChanged, so bound views
        /// see the new value only when they read it again.
        /// </summary>
        public virtual bool FlatMode
        {
            get { return this.m_FlatMode; }
            set
            {
                this.m_FlatMode = value;
            }
        }
            
        public virtual string SelectedDatabase
        {
            get { return this.m_SelectedDatabase; }
            set
            {
                this.m_SelectedDatabase = value;
                NotifyPropertyChanged("SelectedDatabase");
            }
        }

        public virtual int RecordCount
        {
            get { return m_RecordCount; }
            set
            {
                this.m_RecordCount = value;
                NotifyPropertyChanged("RecordCount");
            }
        }

        public BoardConnectorQuery BoardConnectorQuery
        {
            get { return m_BoardConnectorQuery; }
            set
            {
                m_BoardConnectorQuery = value;
                NotifyPropertyChanged("BoardConnectorQuery");
            }
        }

        /// <summary>
        /// Cubes and Entities are computed from Columns, so replacing the collection also announces
        /// them. Adding or removing items inside the existing ObservableCollection does not pass
        /// through this setter, and none of these three names is raised here for such changes.
        /// </summary>
        public IEnumerable<ValetColumn> Columns
        {
            get { return this.m_Columns; }
            set
            {
                this.m_Columns = value;
                NotifyPropertyChanged("Columns");
                NotifyPropertyChanged("Cubes");
                NotifyPropertyChanged("Entities");
            }
        }

        public DataTable DataPreview 
        {
            get { return this.m_DataPreview; }
            set
            {
                this.m_DataPreview = value;
                NotifyPropertyChanged("DataPreview");
            }
        }

        /// <summary>
        /// Builds a new list on every read by filtering Columns on Type. For example, columns typed
        /// Cube, Entity and Cube give a two-item list. Clearing or editing the returned list leaves
        /// Columns unchanged, and reading it while Columns is null throws ArgumentNullException
        /// from Where.
        /// </summary>
        public List<ValetColumn> Cubes => this.Columns.Where(x => x.Type == ColTypeEnum.Cube).ToList();
        
        public List<ValetColumn> Entities => this.Columns.Where(x => x.Type == ColTypeEnum.Entity).ToList();


        /// <summary>
        /// IsBigData reads through ServerValet, so assigning a new server object also announces
        /// IsBigData.
        /// </summary>
        public ValetClass ServerValet
        {
            get { return this.m_ServerValet; }
            set
            {
                this.m_ServerValet = value;
                NotifyPropertyChanged("ServerValet");
                NotifyPropertyChanged("IsBigData");
            }
        }

        /// <summary>
        /// Backed by ServerValet.Params.ValetDtbStandardParams.BigData rather than a field of its
        /// own. The getter returns false while ServerValet or its Params is null. The setter writes
        /// only when both exist and otherwise just raises the notification, so a value set before
        /// ServerValet is assigned is not kept.
        /// </summary>
        public bool IsBigData
        {
            get
            {
                return (ServerValet != null && ServerValet.Params != null && ServerValet.Params.ValetDtbStandardParams.BigData);
            }
            set
            {
                if (ServerValet != null && ServerValet.Params != null)
                {
                    ServerValet.Params.ValetDtbStandardParams.BigData = value;
                }
                NotifyPropertyChanged("IsBigData");
            }
        }

        /// <summary>
        /// Alerts and the two relationship lists are plain auto-properties, so replacing or
        /// changing them raises no PropertyChanged.
        /// </summary>
        public List<string> Alerts { get; set; }

        public List<RelationshipItem> RelationshipsHierarchy { get; set; }
        public List<RelationshipPair> RelationshipPairs { get; set; }

        /// <summary>
        /// Excluded from serialization so that subscribed handlers are not written out with the
        /// model.
        /// </summary>
        [field: NonSerialized()]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Resets the column, alert, preview and relationship state to empty objects. Source
        /// settings such as FileName, ConnectionString, Statement and ServerValet are kept.
        /// DataPreview becomes an empty DataTable rather than null, and the Columns assignment
        /// raises Columns, Cubes and Entities.
        /// </summary>
        public void CleanModel()
        {
            this.Columns = new System.Collections.ObjectModel.ObservableCollection<ValetColumn>();
            this.Alerts = new List<string>();
            this.Cubes.Clear();
            this.DataPreview = new DataTable();
            this.Entities.Clear();
            this.RelationshipsHierarchy = new List<RelationshipItem>();
            this.RelationshipPairs = new List<RelationshipPair>();
        }
        /// <summary>
        /// The null-conditional call does nothing when no handler is attached, which is the case
        /// after deserialization.
        /// </summary>
        protected virtual void NotifyPropertyChanged(string info)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(info));
        }

    }

    #region Classes
    /// <summary>
    /// Bindable copy of one server column's settings. Each value lives in this object's own field,
    /// so editing Include, BoardName or the others does not write back to ServerColumn. Assigning a
    /// different ServerColumn does not refresh them either.
    /// </summary>
    [Serializable]
    public class ValetColumn : INotifyPropertyChanged
    {

        public ValetColumn(ValetColsParamsClass serverCol)
        {
            this.ServerColumn = serverCol;
        }

        #region Fields
        private ValetColsParamsClass m_ServerColumn;
        private bool m_Include;
        private string m_SourceName;
        private string m_BoardName;
        private ColTypeEnum m_Type;
        private short m_PercentageOfMatch;
        private int m_ColIdCode;
        private int m_ColIdDesc;
        private int m_ID;
        #endregion

        public ValetColsParamsClass ServerColumn
        {
            get { return this.m_ServerColumn; }
            set
            {
                this.m_ServerColumn = value;
                this.NotifyPropertyChanged("ServerColumn");
            }
        }
        public bool Include
        {
            get { return this.m_Include; }
            set
            {
                this.m_Include = value;
                this.NotifyPropertyChanged("Include");
            }
        }
        public string SourceName
        {
            get { return this.m_SourceName; }
            set
            {
                this.m_SourceName = value;
                this.NotifyPropertyChanged("SourceName");
            }
        }
        public string BoardName
        {
            get { return this.m_BoardName; }
            set
            {
                this.m_BoardName = value;
                this.NotifyPropertyChanged("BoardName");
            }
        }
        public ColTypeEnum Type
        {
            get { return this.m_Type; }
            set
            {
                this.m_Type = value;
                this.NotifyPropertyChanged("Type");
            }
        }
        public short PercentageOfMatch
        {
            get { return this.m_PercentageOfMatch; }
            set
            {
                this.m_PercentageOfMatch = value;
                this.NotifyPropertyChanged("PercentageOfMatch");
            }
        }
        public int ColIdCode
        {
            get { return this.m_ColIdCode; }
            set
            {
                this.m_ColIdCode = value;
                this.NotifyPropertyChanged("ColIdCode");
            }
        }
        public int ColIdDesc
        {
            get { return this.m_ColIdDesc; }
            set
            {
                this.m_ColIdDesc = value;
                this.NotifyPropertyChanged("ColIdDesc");
            }
        }
        public int ID
        {
            get { return this.m_ID; }
            set
            {
                this.m_ID = value;
                this.NotifyPropertyChanged("ID");
            }
        }



        [field: NonSerialized()]
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void NotifyPropertyChanged(string info)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(info));
        }

        /// <summary>
        /// Maps the server column into a new wrapper. Include is the inverse of ColIgnore, so a
        /// column with ColIgnore true starts excluded, and the remaining values are copied one to
        /// one. A null serverCol throws NullReferenceException when its members are read.
        /// </summary>
        public static ValetColumn Create(ValetColsParamsClass serverCol)
        {
            return new ValetColumn(serverCol)
            {
                Include = !serverCol.ColIgnore,
                SourceName = serverCol.SourceName,
                BoardName = serverCol.BoardName,
                Type = serverCol.ColType,
                PercentageOfMatch = serverCol.MatchPct,
                ColIdCode = serverCol.ColIDcode,
                ColIdDesc = serverCol.ColIDdesc,
                ID = serverCol.ColID,
                ServerColumn = serverCol
            };
        }
    }


    #region Hierarchy
    /// <summary>
    /// One node of the column hierarchy. Parent and Children are separate references: setting
    /// Parent does not add this node to the parent's Children, so callers must keep both sides in
    /// step.
    /// </summary>
    [Serializable]
    public class RelationshipItem : INotifyPropertyChanged
    {
        private List<RelationshipItem> m_Children;
        private RelationshipItem m_parent;
        private ValetColumn m_ValetColumn;

        public RelationshipItem()
        {
        }

        /// <summary>
        /// Created lazily, so the getter never returns null, even after Children was set to null.
        /// Items added through the returned list raise no notification; only assigning a new list
        /// does.
        /// </summary>
        public List<RelationshipItem> Children
        {
            get
            {
                if (this.m_Children == null)
                {
                    this.m_Children = new List<RelationshipItem>();
                }
                return this.m_Children;
            }
            set
            {
                this.m_Children = value;
                this.NotifyPropertyChanged("Children");
            }
        }

        /// <summary>
        /// IsRoot is derived from Parent, so its change is announced here too. A node with no
        /// parent counts as a root.
        /// </summary>
        public RelationshipItem Parent
        {
            get { return this.m_parent; }
            set
            {
                this.m_parent = value;
                this.NotifyPropertyChanged("Parent");
                this.NotifyPropertyChanged("IsRoot");
            }
        }
        
        public ValetColumn ValetColumn
        {
            get { return this.m_ValetColumn; }
            set
            {
                this.m_ValetColumn = value;
                this.NotifyPropertyChanged("ValetColumn");
                this.NotifyPropertyChanged("BoardName");
            }
        }

        /// <summary>
        /// Reads straight through ValetColumn, so it throws NullReferenceException until a column
        /// is assigned. The ValetColumn setter announces BoardName since this value depends on it.
        /// </summary>
        public string BoardName { get { return this.ValetColumn.BoardName; } }

        public bool IsRoot
        {
            get { return Parent == null; }
        }
        [field: NonSerialized()]
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void NotifyPropertyChanged(string info)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(info));
        }

    }

    /// <summary>
    /// A single parent-to-child link between two columns, held as references to the ValetColumn
    /// objects rather than copies, plus an Active flag. Each of the three setters raises its own
    /// notification.
    /// </summary>
    [Serializable]
    public class RelationshipPair : INotifyPropertyChanged
    {
        private bool active;
        private ValetColumn m_Parent;
        private ValetColumn m_Child;

        public RelationshipPair()
        {
        }

        public bool Active
        {
            get { return this.active; }
            set
            {
                this.active = value;
                NotifyPropertyChanged("Active");
            }
        }

        public ValetColumn Parent
        {
            get { return this.m_Parent; }
            set
            {
                this.m_Parent = value;
                this.NotifyPropertyChanged("Parent");
            }
        }

        public ValetColumn Child
        {
            get { return this.m_Child; }
            set
            {
                this.m_Child = value;
                this.NotifyPropertyChanged("Child");
            }
        }
        [field: NonSerialized()]
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void NotifyPropertyChanged(string info)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(info));
        }
    }
    #endregion

    #endregion
}
