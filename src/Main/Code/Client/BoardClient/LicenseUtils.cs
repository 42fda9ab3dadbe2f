/*
 * Checks the current context's assigned license against a required license type.
 */
using BoardBaseClasses;
using BoardSharedStructures.Security;

namespace BoardClientLibrary
{
	/// <summary>
	/// This class contains license utility methods
	/// </summary>
	public static class LicenseUtils
	{
		public static bool IsAtLeast(LicenseType minimumRequiredLicense)
		{
			// Lower enum values rank as higher tiers here, so any assigned value at or below the
			// minimum passes.
			return BoardContext.Current.AssignedLicenseType <= minimumRequiredLicense;
		}

		public static bool IsExactly(LicenseType requiredLicense)
		{
			return BoardContext.Current.AssignedLicenseType == requiredLicense;
		}
	}
}
