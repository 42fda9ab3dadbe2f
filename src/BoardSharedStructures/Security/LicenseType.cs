namespace BoardSharedStructures.Security
{
    /// <summary>
    /// The licence tiers; a lower value is a higher tier.
    /// </summary>
    public enum LicenseType
    {
        Version3,
        Unlicensed
    }
}
