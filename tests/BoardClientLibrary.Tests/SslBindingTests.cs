/*
 * Checks the server's SSL port bindings: an update binds or unbinds them to follow the settings,
 * removal clears only this application's bindings, and SSL without a certificate is refused with a
 * set message.
 */
using System;
using System.Linq;
using System.Net;
using BoardServerConfig;
using BoardSharedStructures;
using HttpConfig;
using Xunit;

namespace BoardClientLibrary.Tests
{
    public class SslBindingTests
    {
        private static readonly Guid OtherApp = Guid.NewGuid();

        private static string[] Ours()
        {
            // Takes the application GUID from the GuidAttribute on the assembly of BoardContext,
            // then lists only bindings carrying it as sorted "port:hash" strings, so another
            // application's binding never shows up.
            var appId = new Guid(((System.Runtime.InteropServices.GuidAttribute)typeof(BoardBaseClasses.BoardContext).Assembly.GetCustomAttributes(typeof(System.Runtime.InteropServices.GuidAttribute), false)[0]).Value);
            return SslConfigItem.QueryConfig().Values.Where(b => b.AppId == appId).Select(b => b.Address.Port + ":" + b.Hash).OrderBy(s => s).ToArray();
        }

        [Fact]
        public void TheServersSslPortsAreBoundAndUnboundLeavingOtherApplicationsBindings()
        {
            BoardEntryPoint.InitializeHttpApi();
            // A binding owned by another application on port 443; it must still exist after our
            // bindings are removed.
            BoardEntryPoint.AddSSL(IPAddress.Any, OtherApp, 443, "FF");
            var settings = new ServerSettings { EnableExternalAccess = true, EnableSSL = true, CertificateThumbprint = "AB", BasePort = 9000, EnableWebService = true, WebServiceSSL = true, WebServiceCertificateThumbprint = "CD", WebServicePort = 9443 };

            SSLUtils.UpdateBindings(settings);
            // BasePort 9000 gives ports 9002 and 9003 with the main certificate, and the web
            // service has its own port and certificate.
            Assert.Equal(new[] { "9002:AB", "9003:AB", "9443:CD" }, Ours());
            settings.EnableWebService = false;
            // Turning the web service off and updating again removes the 9443 binding and leaves
            // the other two.
            SSLUtils.UpdateBindings(settings);
            Assert.Equal(new[] { "9002:AB", "9003:AB" }, Ours());

            SSLUtils.RemoveBindings();
            Assert.Empty(Ours());
            Assert.Contains(SslConfigItem.QueryConfig().Values, b => b.AppId == OtherApp && b.Address.Port == 443);
        }

        [Theory]
        [InlineData(true, false, "you must specify a certificate to enable SSL for username/password authentication.")]
        [InlineData(false, true, "you must specify a certificate to enable SSL for web service.")]
        public void SslWithoutACertificateIsRefused(bool mainSsl, bool webSsl, string message)
        {
            // The main certificate is never set here and the web service one is empty, so
            // whichever SSL flag is on gets refused.
            var settings = new ServerSettings { EnableExternalAccess = true, EnableSSL = mainSsl, EnableWebService = true, WebServiceSSL = webSsl, WebServiceCertificateThumbprint = "" };

            Assert.Equal(message, Assert.Throws<Exception>(() => SSLUtils.UpdateBindings(settings)).Message);
        }
    }
}
