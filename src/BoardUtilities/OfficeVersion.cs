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
        OfficeXPAndLater,
        Office2010 = OfficeXPAndLater,

        /// <summary>
        /// Word and Excel 2003, 2007, 2010 and later.
        /// </summary>
        Word11,
        Word12,
        Word14,
        Excel11,
        Excel12,
        Excel14
    }
}
