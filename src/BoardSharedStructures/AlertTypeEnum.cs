namespace BoardSharedStructures
{
    /// <summary>
    /// Where the alert colour of a block is shown.
    /// </summary>
    public enum AlertTypeEnum
    {
        NoAlerts,
        ForegroundOnly,
        ForegroundAndBackground,
        BackgroundOnly
    }
}
