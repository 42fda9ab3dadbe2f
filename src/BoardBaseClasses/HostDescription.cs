namespace BoardBaseClasses
{
    /// <summary>
    /// A Board server as the user knows it: its address and the title shown for it.
    /// </summary>
    public class HostDescription
    {
        public string Host { get; set; }
        public string Title { get; set; }
    }
}
