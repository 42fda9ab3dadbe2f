using System;
using System.Collections.Generic;

namespace BoardSharedStructures
{
    /// <summary>
    /// The settings of the Board server: its ports and their SSL certificates, and the databases it preloads.
    /// </summary>
    [Serializable]
    public class ServerSettings
    {
        public bool EnableExternalAccess { get; set; }
        public bool EnableSSL { get; set; }

        /// <summary>
        /// The thumbprint of the certificate of the main ports.
        /// </summary>
        public string CertificateThumbprint { get; set; }

        /// <summary>
        /// The first port of the server; the SSL ports are the two after the next.
        /// </summary>
        public int BasePort { get; set; }

        public bool EnableWebService { get; set; }
        public bool WebServiceSSL { get; set; }
        public string WebServiceCertificateThumbprint { get; set; }
        public int WebServicePort { get; set; }

        /// <summary>
        /// The databases that the server loads when it starts.
        /// </summary>
        public List<string> DBToPreload { get; set; } = new List<string>();
    }
}
