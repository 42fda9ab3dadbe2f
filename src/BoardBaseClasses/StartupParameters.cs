using BoardSharedStructures;

namespace BoardBaseClasses
{
    /// <summary>
    /// What the client was started with: its command line, an activation file or a capsule to open.
    /// </summary>
    public class StartupParameters
    {
        public string[] OriginalArgs { get; set; }

        /// <summary>
        /// The path of a local capsule to open.
        /// </summary>
        public string OpenLocalCapsule { get; set; }

        public bool IsOpenFromCapsule { get; set; }

        /// <summary>
        /// The server to connect to, as "host:port".
        /// </summary>
        public string Host { get; set; }

        public string Hostname { get; set; }

        /// <summary>
        /// The server capsule to open, and the screen of it.
        /// </summary>
        public string Capsule { get; set; }

        public string Screen { get; set; }
        public BoardActivationParams ActivationParams { get; set; }

        /// <summary>
        /// True when the client was started with an activation (.board) file.
        /// </summary>
        public bool ExternalScreenFile { get; set; }

        public string UpdaterPath { get; set; }
        public bool CredentialsSSO { get; set; }
        public string CredentialsUsername { get; set; }
        public string CredentialsPassword { get; set; }
        public bool CredentialsSSL { get; set; }
        public string CredentialLastDnsName { get; set; }
        public bool CredentialsWinEncryption { get; set; }

        /// <summary>
        /// True when the capsule runs its procedures with no user to answer.
        /// </summary>
        public bool Unattended { get; set; }

        public bool DisableNavigation { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public bool MDX { get; set; }
        public bool TM1 { get; set; }
        public bool NoAlphaScreen { get; set; }
        public bool DoStabilize { get; set; }
        public bool HideRibbon { get; set; }
        public bool MultiInstance { get; set; }
    }
}
