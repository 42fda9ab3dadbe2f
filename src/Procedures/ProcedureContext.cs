namespace Procedures
{
    /// <summary>
    /// The state of a running procedure.
    /// </summary>
    public class ProcedureContext
    {
    }
}
