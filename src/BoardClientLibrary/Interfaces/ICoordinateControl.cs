namespace BoardClientLibrary
{
    /// <summary>
    /// A container of a screen: it places the controls inside it.
    /// </summary>
    public interface ICoordinateControl
    {
    }
}
