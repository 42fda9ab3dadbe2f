namespace BoardClientLibrary
{
    /// <summary>
    /// A page of a configuration dialog.
    /// </summary>
    public interface IConfigurationControl
    {
    }
}
