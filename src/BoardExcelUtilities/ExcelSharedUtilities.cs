namespace BoardExcelUtilities
{
    /// <summary>
    /// Names of the custom properties that Board keeps on workbooks and on their sheets.
    /// </summary>
    public static class ExcelSharedUtilities
    {
        /// <summary>
        /// The workbook property that marks a workbook exported by Board whose layouts are to be synchronized on opening.
        /// </summary>
        public const string BOARDGENERATED_NEEDSSYNC = "BoardGeneratedNeedsSync";

        /// <summary>
        /// The sheet property that keeps the run of the sheet's layout.
        /// </summary>
        public const string LAYOUT_METADATA = "layoutMetaData";
    }
}
