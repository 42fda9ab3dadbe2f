namespace BoardUtilities
{
    /// <summary>
    /// The version of an installed Office application.
    /// </summary>
    public enum OfficeVersion
    {
        NotFound,
        NotSupported,
        Office2003,
        Office2007,

        /// <summary>
        /// Office 2010 and later.
        /// </summary>
        OfficeXPAndLater
    }
}
