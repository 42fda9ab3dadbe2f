namespace Procedures.ProceduresWindows
{
    /// <summary>
    /// The window shown while a procedure runs.
    /// </summary>
    public enum ProcedureWindowEnum
    {
        None
    }
}
