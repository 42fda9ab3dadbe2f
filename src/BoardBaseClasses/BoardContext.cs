using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using BoardSharedStructures;
using BoardSharedStructures.Security;

namespace BoardBaseClasses
{
    /// <summary>
    /// The state of the client session: the data dictionaries loaded from the server and the licence tier.
    /// </summary>
    public class BoardContext
    {
        private static readonly BoardContext _current = new BoardContext();

        /// <summary>
        /// Guards the loaded data dictionaries.
        /// </summary>
        public static readonly object DDLock = new object();

        private readonly Dictionary<string, DataDictionary> _dataDictionaries = new Dictionary<string, DataDictionary>();
        private readonly StartupParameters _startupParameters = new StartupParameters();
        private ICollection<string> _availableDatabases = new List<string>();
        private readonly Dictionary<Guid, string> _screenHashes = new Dictionary<Guid, string>();
        private readonly Dictionary<string, TSECURITYACCESS> _folderAccessRights = new Dictionary<string, TSECURITYACCESS>();
        private readonly ProcedureRunnersContext _procedureRunnersContext = new ProcedureRunnersContext();

        // WPF values are kept as object, so that the context loads where WPF does not run
        private object _mainWindow;
        private object _applicationFlowDirection;

        private BoardContext()
        {
            AssignedLicenseType = LicenseType.Unlicensed;
        }

        public static BoardContext Current
        {
            get { return _current; }
        }

        /// <summary>
        /// The licence tier assigned to this client; unlicensed until the server assigns one.
        /// </summary>
        public LicenseType AssignedLicenseType { get; private set; }

        public StartupParameters StartupParameters
        {
            get { return _startupParameters; }
        }

        public Capsule CurrentCapsule { get; set; }

        /// <summary>
        /// The capsule of the user's blackboard screens.
        /// </summary>
        public Capsule CurrentBlackBoardCapsule { get; set; }
        public Screen CurrentScreen { get; set; }
        public bool IsDesignMode { get; set; }

        /// <summary>
        /// True when the client runs in a browser (XBAP): dialogs are then emulated inside the main window.
        /// </summary>
        public bool IsWebEnvironment { get; set; }

        /// <summary>
        /// True when the user may not print or export.
        /// </summary>
        public bool DenyExportAndPrint { get; set; }

        /// <summary>
        /// The server the client is connected to.
        /// </summary>
        public HostDescription SelectedHost { get; set; }

        /// <summary>
        /// How many modal dialogs are open.
        /// </summary>
        public int OpenedModalWindows { get; set; }

        /// <summary>
        /// The main window of the client program, target of the workspace commands.
        /// </summary>
        public Window MainWindow
        {
            get { return (Window)_mainWindow; }
            set { _mainWindow = value; }
        }

        /// <summary>
        /// The flow direction of the client's windows; left to right until the client sets it.
        /// </summary>
        public FlowDirection ApplicationFlowDirection
        {
            get { return _applicationFlowDirection == null ? FlowDirection.LeftToRight : (FlowDirection)_applicationFlowDirection; }
            set { _applicationFlowDirection = value; }
        }

        /// <summary>
        /// The databases of the server that the user can reach.
        /// </summary>
        public ICollection<string> AvailableDatabases
        {
            get { return _availableDatabases; }
            set { _availableDatabases = value; }
        }

        /// <summary>
        /// True when changes to screens are tracked (and saved on close).
        /// </summary>
        public bool CheckChanges { get; set; }

        /// <summary>
        /// True when the client serves other clients (as a proxy): images are not loaded and capsules are not saved on the way.
        /// </summary>
        public bool IsProxyService { get; set; }

        /// <summary>
        /// True when the client runs in faulted state: a capsule is backed up before it is saved, and databases are not renamed.
        /// </summary>
        public bool IsFaultedState { get; set; }

        /// <summary>
        /// True when the server grants access to its capsule folders by security profile.
        /// </summary>
        public bool IsSecurityFolderProfileEnabled { get; set; }

        /// <summary>
        /// The user's rights on the server's capsule folders, by folder path.
        /// </summary>
        public Dictionary<string, TSECURITYACCESS> FolderAccessRights
        {
            get { return _folderAccessRights; }
        }

        /// <summary>
        /// True while the client is connected to the server, in the session SessionID.
        /// </summary>
        public bool IsConnected { get; set; }

        public Guid SessionID { get; set; }

        /// <summary>
        /// The dispatcher of the client's user interface thread; the client program sets it.
        /// </summary>
        public Dispatcher UIDispatcher { get; set; }

        /// <summary>
        /// The procedures running on the client, and the count of those handed to the server.
        /// </summary>
        public ProcedureRunnersContext ProcedureRunnersContext
        {
            get { return _procedureRunnersContext; }
        }

        /// <summary>
        /// Raised when procedures start or stop running, on the client or on the server.
        /// </summary>
        public event EventHandler ProcedureRunnersChanged;

        /// <summary>
        /// Raised to close the window shown while a procedure runs; the window listens to it.
        /// </summary>
        public event EventHandler ProcedureRunningWindowClosing;

        public void NotifyProcedureRunners()
        {
            var handler = ProcedureRunnersChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public void CloseProcedureRunningWindow()
        {
            var handler = ProcedureRunningWindowClosing;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The server the client was started for.
        /// </summary>
        public HostDescription GetCurrentHostDescription()
        {
            return new HostDescription { Host = StartupParameters.Host, Title = StartupParameters.Host };
        }

        /// <summary>
        /// Remembers the hash of a screen as saved, to tell later whether it changed.
        /// </summary>
        public void AddScreenHash(Guid screenGuid, string hash)
        {
            _screenHashes[screenGuid] = hash;
        }

        public void RemoveScreenHash(Guid screenGuid)
        {
            _screenHashes.Remove(screenGuid);
        }

        public bool ContainsScreenHash(Guid screenGuid)
        {
            return _screenHashes.ContainsKey(screenGuid);
        }

        public bool HasSameScreenHash(Guid screenGuid, string hash)
        {
            string saved;
            return _screenHashes.TryGetValue(screenGuid, out saved) && saved == hash;
        }

        /// <summary>
        /// Drops the pagers of a screen on entities that their database does not have.
        /// </summary>
        public static void PurgeWrongPages(Screen screen)
        {
            foreach (string dbName in screen.Pages.Keys.Cast<string>().ToList())
            {
                var dataDictionary = Current.GetDataDictionary(dbName);
                if (dataDictionary != null)
                {
                    screen.Pages[dbName].RemoveAll(page => !dataDictionary.Entities.ContainsKey(page.EntityIdx));
                }
            }
        }

        /// <summary>
        /// The user of the session, as DOMAIN\user.
        /// </summary>
        public string GetCurrentUsername()
        {
            return System.Environment.UserDomainName + "\\" + System.Environment.UserName;
        }

        /// <summary>
        /// True when a screen with that Guid is open in the current capsule.
        /// </summary>
        public bool DoesTheScreenExist(System.Guid screenGuid)
        {
            return CurrentCapsule != null && CurrentCapsule.Screens.ContainsKey(screenGuid);
        }

        /// <summary>
        /// The data dictionaries loaded from the server, by database.
        /// </summary>
        public List<KeyValuePair<string, DataDictionary>> GetLoadedDictionaries()
        {
            lock (DDLock)
            {
                return _dataDictionaries.ToList();
            }
        }

        /// <summary>
        /// Forgets the data dictionary of a database, so that it is loaded again when next asked for.
        /// </summary>
        public void RemoveDataDictionary(string dbName)
        {
            lock (DDLock)
            {
                _dataDictionaries.Remove(dbName);
            }
        }

        /// <summary>
        /// The capsule (the current one or the blackboard's) that has a screen; null when neither has it.
        /// </summary>
        public Capsule GetCapsuleFromScreenID(Guid screenGuid)
        {
            return new[] { CurrentCapsule, CurrentBlackBoardCapsule }.FirstOrDefault(c => c != null && c.Screens.ContainsKey(screenGuid));
        }

        /// <summary>
        /// A screen of the current capsule or of the blackboard's; null when neither has it.
        /// </summary>
        public Screen GetScreen(Guid screenGuid)
        {
            Capsule capsule = GetCapsuleFromScreenID(screenGuid);
            return capsule == null ? null : capsule.Screens[screenGuid];
        }

        /// <summary>
        /// Gets the data dictionary of a database, loading it from the server the first time; null when the server does not know the database.
        /// </summary>
        public DataDictionary GetDataDictionary(string dbName)
        {
            lock (DDLock)
            {
                DataDictionary dataDictionary;
                if (!_dataDictionaries.TryGetValue(dbName, out dataDictionary))
                {
                    dataDictionary = BoardServerInterface.BoardServerInterface.GetDataDictionary(dbName);
                    if (dataDictionary != null)
                    {
                        _dataDictionaries.Add(dbName, dataDictionary);
                    }
                }
                return dataDictionary;
            }
        }
    }
}
