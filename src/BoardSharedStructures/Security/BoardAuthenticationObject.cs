namespace BoardSharedStructures.Security
{
    /// <summary>
    /// A user or group known to the Board server.
    /// </summary>
    public class BoardAuthenticationObject
    {
        public string Name { get; set; }
        public string TypeDescription { get; set; }
        public string WindowsGroup { get; set; }
        public string CommonProfile { get; set; }
    }
}
