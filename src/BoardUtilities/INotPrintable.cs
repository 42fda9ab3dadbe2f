namespace BoardUtilities
{
    /// <summary>
    /// A control of a screen that is left out of prints and exports.
    /// </summary>
    public interface INotPrintable
    {
    }
}
