using System;

namespace Procedures
{
    /// <summary>
    /// The header of a procedure: its name, description and where it is kept.
    /// </summary>
    [Serializable]
    public class CoreProcedure
    {
        /// <summary>
        /// An empty header, to be filled in (as when read from XAML).
        /// </summary>
        public CoreProcedure()
        {
        }

        public CoreProcedure(string name, string description, string defaultDatabase, ProcedureType procedureType)
        {
            Name = name;
            Description = description;
            DefaultDatabase = defaultDatabase;
            ProcedureType = procedureType;
        }

        public string Name { get; set; }
        public string Description { get; set; }
        public string DefaultDatabase { get; set; }
        public ProcedureType ProcedureType { get; set; }

        /// <summary>
        /// True when the procedure runs before the layouts of its screen (as the screen's OnOpen procedure).
        /// </summary>
        public bool ExecuteBeforeLayouts { get; set; }

        /// <summary>
        /// When the procedure was read from the capsule.
        /// </summary>
        public DateTime DeserializedDateTime { get; set; }
    }
}
