namespace BoardClientLibrary
{
    /// <summary>
    /// A screen control whose fonts and corners are not scaled with the screen.
    /// </summary>
    public interface INotAdjustAspectRatio
    {
    }
}
