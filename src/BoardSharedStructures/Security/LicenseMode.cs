namespace BoardSharedStructures.Security
{
    /// <summary>
    /// How the first user asks the server for a licence: assign an existing one, or start a trial.
    /// </summary>
    public enum LicenseMode
    {
        Assign,
        Trial
    }
}
