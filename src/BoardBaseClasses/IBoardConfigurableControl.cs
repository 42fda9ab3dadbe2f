namespace BoardBaseClasses
{
    /// <summary>
    /// A control with settings saved with the screen.
    /// </summary>
    public interface IBoardConfigurableControl
    {
        BoardControlProperties ConfigurationProperties { get; }
    }
}
