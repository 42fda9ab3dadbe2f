namespace Procedures.Action
{
    /// <summary>
    /// An action of a procedure, run on a database.
    /// </summary>
    public interface ISimpleAction : IAction
    {
        string DatabaseName { get; set; }

        /// <summary>
        /// The user the action is delegated to, who alone may run it; empty when anyone may.
        /// </summary>
        string DelegatedUser { get; }

        /// <summary>
        /// True when the action reaches outside Board (files, programs, mail) and so may be kept only where the server guards it.
        /// </summary>
        bool IsSecurityCritical { get; }
    }
}
