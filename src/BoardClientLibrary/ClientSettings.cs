/*
 * Keeps the client's per-user mail settings for broadcasting (sender, host, port, credentials and
 * SSL) through ApplicationSettingsBase, which loads and saves them by property name. Each accessor
 * reads and writes the base indexer with its own property name as the key, so a property renamed
 * without its key string no longer finds its value.
 */
using System.Configuration;

namespace BoardClientLibrary
{
    /// <summary>
    /// The user's settings of the client: the mail server that broadcasting sends through.
    /// </summary>
    public sealed class ClientSettings : ApplicationSettingsBase
    {
        /// <summary>
        /// One shared instance wrapped by Synchronized, so reads and writes from several threads go
        /// through a lock. The cast is needed because Synchronized returns the base type.
        /// </summary>
        private static readonly ClientSettings _default = (ClientSettings)Synchronized(new ClientSettings());

        public static ClientSettings Default
        {
            get { return _default; }
        }

        [UserScopedSetting]
        public string MailFrom
        {
            get { return (string)this["MailFrom"]; }
            set { this["MailFrom"] = value; }
        }

        [UserScopedSetting]
        public string MailHostAddress
        {
            get { return (string)this["MailHostAddress"]; }
            set { this["MailHostAddress"] = value; }
        }

        [UserScopedSetting]
        public string MailHostPort
        {
            // The port is kept as text, so callers must parse it into a number.
            get { return (string)this["MailHostPort"]; }
            set { this["MailHostPort"] = value; }
        }

        [UserScopedSetting]
        public string BroadcastingUser
        {
            get { return (string)this["BroadcastingUser"]; }
            set { this["BroadcastingUser"] = value; }
        }

        [UserScopedSetting]
        public string BroadcastingPassword
        {
            get { return (string)this["BroadcastingPassword"]; }
            set { this["BroadcastingPassword"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool BroadcastingEnableSsl
        {
            // The "False" default gives this unboxing cast a value before the user has saved one.
            get { return (bool)this["BroadcastingEnableSsl"]; }
            set { this["BroadcastingEnableSsl"] = value; }
        }
    }
}
