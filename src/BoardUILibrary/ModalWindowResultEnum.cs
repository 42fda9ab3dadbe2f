namespace BoardUILibrary
{
    /// <summary>
    /// The answer with which a modal window was closed.
    /// </summary>
    public enum ModalWindowResultEnum
    {
    }
}
