/*
 * Manages the HTTP API SSL certificate bindings that carry this application's id, which is read
 * from the GuidAttribute of the assembly defining BoardContext. Both public entry points
 * initialize the HTTP API and delete every existing binding with that id. UpdateBindings then adds
 * new bindings on all addresses for the ports and certificates given in ServerSettings. The static
 * constructor runs before any of this and requires SkipVerification permission.
 */
using System;
using System.Security.Permissions;
using System.Security.Cryptography.X509Certificates;
using System.Net;
using System.Collections.Generic;
using HttpConfig;
using BoardSharedStructures;
using BoardBaseClasses;
using System.Windows;
using BoardUtilities.Globalization;

namespace BoardServerConfig
{
    public static class SSLUtils
    {
        /// <summary>
        /// If the demand fails, the type initializer throws, so the first use of any member
        /// surfaces a TypeInitializationException wrapping the localized message; the original
        /// exception is discarded.
        /// </summary>
        static SSLUtils()
        {
            try
            {
                var sp = new SecurityPermission(SecurityPermissionFlag.SkipVerification);
                sp.Demand();
            }
            catch (Exception e)
            {
                throw new Exception(Localize.Me("Please grant Unsafe Permission to the BoardServerConfig Assembly."));
            }
        }

        public static void RemoveBindings()
        {
            UpdateBindings(true, null);
        }

        public static void UpdateBindings(ServerSettings settings)
        {
            UpdateBindings(false, settings);
        }

        /// <summary>
        /// Existing bindings are cleared before new ones are added, so a reconfiguration starts
        /// from none of our bindings; with removeOnly true, settings is never read and may be null.
        /// </summary>
        private static void UpdateBindings(bool removeOnly,ServerSettings settings)
        {
            //init HTTPAPI with our own application
            BoardEntryPoint.InitializeHttpApi();
            // SSL bindings
            RemoveSSLBindings();
            if (removeOnly)
                return;
            AddSSLBindings(settings);
        }

        static Guid _ssguid;
        private static Guid SharedStructuresGuid
        {
            get
            {
                // Guid.Empty doubles as "not loaded yet", so if the attribute is missing the
                // reflection lookup repeats on every access and removal matches bindings whose
                // AppId is empty.
                if (_ssguid == Guid.Empty)
                {
                    object[] attributes =
                        System.Reflection.Assembly.GetAssembly(typeof(BoardContext)).GetCustomAttributes(typeof(System.Runtime.InteropServices.GuidAttribute), false);
                    if (attributes != null && attributes.Length > 0)
                        _ssguid = new Guid(((System.Runtime.InteropServices.GuidAttribute)attributes[0]).Value);
                    else
                        _ssguid = Guid.Empty;
                }
                return _ssguid;
            }
        }

        // remove all SSL bindings made by us only
        private static void RemoveSSLBindings()
        {
            var sslBindings = SslConfigItem.QueryConfig();
            if (sslBindings == null || sslBindings.Count == 0)
                return;
            
            var bindingsToRemove = new List<SslConfigItem>();
            // look for all SSL bindings made by us and remove them
            foreach (SslConfigItem binding in sslBindings.Values)
            {
                // Bindings owned by other applications are skipped and left untouched.
                if (binding.AppId != SharedStructuresGuid)
                    continue;

                // Marking a binding Removed only flags it; the deletion happens when ApplyConfig
                // runs in the second loop.
                binding.Status = ModifiedStatus.Removed;
                bindingsToRemove.Add(binding);
            }

            foreach (SslConfigItem binding in bindingsToRemove)
                binding.ApplyConfig();

        }

        // add all SSL bindings acording with the ServerSettings
        private static void AddSSLBindings(ServerSettings settings)
        {
            // SSL config for main communication
            if (settings.EnableExternalAccess &&
                settings.EnableSSL )
            {
                // This throws after RemoveSSLBindings has already run, so the old bindings stay
                // deleted and none are added.
                if (settings.CertificateThumbprint == null || settings.CertificateThumbprint.Length == 0)
                    throw new Exception(Localize.Me("you must specify a certificate to enable SSL " +
                        "for username/password authentication."));

                // Main communication takes two consecutive ports above the base port, e.g.
                // BasePort 8000 binds 8002 and 8003 with the same certificate.
                BoardEntryPoint.AddSSL(IPAddress.Any, SharedStructuresGuid, settings.BasePort + 2, settings.CertificateThumbprint);
                BoardEntryPoint.AddSSL(IPAddress.Any, SharedStructuresGuid, settings.BasePort + 3, settings.CertificateThumbprint);
            }
            
            // SSL config for web service; additionally to above if SSL enabled, 
            // this will serve also webservice if connected on different port that the main comm.
            if (settings.EnableWebService && settings.WebServiceSSL )
            {
                if (settings.WebServiceCertificateThumbprint == null || settings.WebServiceCertificateThumbprint.Length == 0)
                    throw new Exception(Localize.Me("you must specify a certificate to enable SSL for web service."));

                // This is checked independently of the main SSL block, so the web service port can
                // be bound even when main SSL is off.
                BoardEntryPoint.AddSSL(IPAddress.Any, SharedStructuresGuid, settings.WebServicePort, settings.WebServiceCertificateThumbprint);
            }
        }
    }
}
