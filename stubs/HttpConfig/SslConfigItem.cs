// Stand-in for the http.sys SSL certificate bindings (HttpConfig.SslConfigItem): keeps the bindings in memory.
using System;
using System.Collections.Generic;
using System.Net;

namespace HttpConfig
{
    /// <summary>
    /// An SSL binding of an address and port to a certificate, owned by an application.
    /// </summary>
    public class SslConfigItem
    {
        private static readonly Dictionary<IPEndPoint, SslConfigItem> _bindings = new Dictionary<IPEndPoint, SslConfigItem>();

        public IPEndPoint Address { get; set; }
        public Guid AppId { get; set; }
        public string Hash { get; set; }
        public ModifiedStatus Status { get; set; }

        /// <summary>
        /// The bindings in force, by address.
        /// </summary>
        public static Dictionary<IPEndPoint, SslConfigItem> QueryConfig()
        {
            lock (_bindings)
            {
                return new Dictionary<IPEndPoint, SslConfigItem>(_bindings);
            }
        }

        /// <summary>
        /// Removes the binding when its status is Removed, otherwise puts it in force in place of one on the same address.
        /// </summary>
        public void ApplyConfig()
        {
            if (!BoardEntryPoint.IsInitialized)
            {
                throw new InvalidOperationException("The HTTP API is not initialized.");
            }

            lock (_bindings)
            {
                if (Status == ModifiedStatus.Removed)
                {
                    _bindings.Remove(Address);
                }
                else
                {
                    _bindings[Address] = this;
                }
            }
            Status = ModifiedStatus.Unmodified;
        }
    }
}
