namespace BoardSharedStructures.Security
{
    /// <summary>
    /// A security profile with the licence it assigns to its users.
    /// </summary>
    public class BoardSecurityProfile
    {
        public string ProfileName { get; set; }
        public string LicenseAssignMode { get; set; }
        public LicenseType License { get; set; }
        public bool IsMSOfficeEnabled { get; set; }
        public string DatabaseDefaultProfile { get; set; }
    }
}
