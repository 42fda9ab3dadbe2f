using System;

namespace BoardUtilities
{
    /// <summary>
    /// The code access security level the client runs with.
    /// </summary>
    public static class PermissionChecker
    {
        /// <summary>
        /// True when the application runs with full trust (not as a partial-trust or XBAP application).
        /// </summary>
        public static bool IsFullTrust
        {
            get { return AppDomain.CurrentDomain.IsFullyTrusted; }
        }
    }
}
