namespace BoardBaseClasses
{
    /// <summary>
    /// A Board server as the user knows it: its address and the title shown for it.
    /// </summary>
    public class HostDescription
    {
        public string Host { get; set; }
        public string Title { get; set; }
        public int BasePort { get; set; }
        public string Username { get; set; }

        /// <summary>
        /// True when the user gives a name and password (false: the Windows account is used).
        /// </summary>
        public bool ProvidesPassword { get; set; }
        public bool UseSSL { get; set; }
        public bool UseWinEncryption { get; set; }

        private string _password;

        public void SetPassword(string password)
        {
            _password = password;
        }

        /// <summary>
        /// The password; empty when none was given.
        /// </summary>
        public string GetPassword()
        {
            return _password ?? string.Empty;
        }
    }
}
