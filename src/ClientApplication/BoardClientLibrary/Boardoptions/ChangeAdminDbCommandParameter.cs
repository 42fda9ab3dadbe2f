/*
 * Carries a database name and a flag to suppress message boxes. The flag defaults to false unless
 * the two-argument constructor sets it, and DbName stays null with the parameterless constructor.
 */
namespace BoardClientLibrary
{
    public class ChangeAdminDbCommandParameter
    {
        public string DbName { get; set; }
        public bool DisableMessageBox { get; set; }
        public ChangeAdminDbCommandParameter()
        {
            DisableMessageBox = false;
        }

        public ChangeAdminDbCommandParameter(string dbname)
        {
            DisableMessageBox = false;
            DbName = dbname;
        }

        public ChangeAdminDbCommandParameter(string dbname, bool disableMessage)
        {
            DisableMessageBox = disableMessage;
            DbName = dbname;
        }
    }
}
