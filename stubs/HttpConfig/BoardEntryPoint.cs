// Stand-in for the http.sys entry points the Board server configuration calls (HttpConfig.BoardEntryPoint).
using System;
using System.Net;

namespace HttpConfig
{
    public static class BoardEntryPoint
    {
        internal static bool IsInitialized { get; private set; }

        public static void InitializeHttpApi()
        {
            IsInitialized = true;
        }

        /// <summary>
        /// Binds the certificate with that thumbprint to the address and port for the application.
        /// </summary>
        public static void AddSSL(IPAddress address, Guid appId, int port, string certificateThumbprint)
        {
            new SslConfigItem { Address = new IPEndPoint(address, port), AppId = appId, Hash = certificateThumbprint, Status = ModifiedStatus.Added }.ApplyConfig();
        }
    }
}
