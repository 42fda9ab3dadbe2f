namespace Procedures
{
    /// <summary>
    /// The header of a procedure: its identity, name and where it is kept.
    /// </summary>
    public class CoreProcedure
    {
        public CoreProcedure(string id, string name, string defaultDatabase, ProcedureType procedureType)
        {
            ID = id;
            Name = name;
            DefaultDatabase = defaultDatabase;
            ProcedureType = procedureType;
        }

        public string ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string DefaultDatabase { get; set; }
        public ProcedureType ProcedureType { get; set; }
    }
}
