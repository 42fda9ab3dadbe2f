using System.Collections.Generic;
using System.Windows;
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
        /// The user of the session, as DOMAIN\user.
        /// </summary>
        public string GetCurrentUsername()
        {
            return System.Environment.UserDomainName + "\\" + System.Environment.UserName;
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
