using System.Collections.Generic;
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
        /// True when a screen with that Guid is open in the current capsule.
        /// </summary>
        public bool DoesTheScreenExist(System.Guid screenGuid)
        {
            return CurrentCapsule != null && CurrentCapsule.OpenedScreens.Exists(s => s.Guid == screenGuid);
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
