using System;

namespace BoardSharedStructures.DBManagement
{
    /// <summary>
    /// The time range settings of a database: which of its optional time entities are in use.
    /// </summary>
    [Serializable]
    public class DBManager_TimeProperties
    {
        public bool ActiveDay { get; set; }
        public bool ActiveWeek { get; set; }
        public bool ActiveQuarter { get; set; }
    }
}
