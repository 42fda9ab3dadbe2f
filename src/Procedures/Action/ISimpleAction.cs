namespace Procedures.Action
{
    /// <summary>
    /// An action of a procedure, run on a database.
    /// </summary>
    public interface ISimpleAction
    {
        string DatabaseName { get; set; }

        /// <summary>
        /// True when the action reaches outside Board (files, programs, mail) and so may be kept only where the server guards it.
        /// </summary>
        bool IsSecurityCritical { get; }
    }
}
