// Stand-in for the SSL bindings of http.sys as the HttpConfig tool's SslConfigItem and Board's BoardEntryPoint
// reach them; the bindings are kept in memory.
using System;
using System.Collections;
using System.Net;

namespace HttpConfig
{
    /// <summary>
    /// An SSL binding: a certificate bound to an address and port for an application.
    /// </summary>
    public class SslConfigItem
    {
        private static readonly Hashtable bindings = new Hashtable();

        internal SslConfigItem(IPEndPoint address, string certificateThumbprint, Guid appId)
        {
            Address = address;
            CertificateThumbprint = certificateThumbprint;
            AppId = appId;
        }

        public IPEndPoint Address { get; private set; }

        public string CertificateThumbprint { get; private set; }

        public Guid AppId { get; private set; }

        /// <summary>
        /// The change that ApplyConfig makes.
        /// </summary>
        public ModifiedStatus Status { get; set; }

        /// <summary>
        /// The bindings in force, by address.
        /// </summary>
        public static Hashtable QueryConfig()
        {
            return (Hashtable)bindings.Clone();
        }

        /// <summary>
        /// Adds, replaces or removes this binding as its Status says.
        /// </summary>
        public void ApplyConfig()
        {
            if (Status == ModifiedStatus.Removed)
                bindings.Remove(Address);
            else if (Status != ModifiedStatus.Unmodified)
                bindings[Address] = this;
            Status = ModifiedStatus.Unmodified;
        }
    }

    /// <summary>
    /// Board's calls into the HTTP server API.
    /// </summary>
    public static class BoardEntryPoint
    {
        /// <summary>
        /// Opens the HTTP API; the in-memory bindings need no opening.
        /// </summary>
        public static void InitializeHttpApi()
        {
        }

        /// <summary>
        /// Binds the certificate to the address and port for the application.
        /// </summary>
        public static void AddSSL(IPAddress address, Guid appId, int port, string certificateThumbprint)
        {
            new SslConfigItem(new IPEndPoint(address, port), certificateThumbprint, appId) { Status = ModifiedStatus.Added }.ApplyConfig();
        }
    }
}
