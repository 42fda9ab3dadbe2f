/*
 * Holds two independent helpers. One flattens users and their profile settings into tab-separated
 * text; the other builds a culture list with the invariant culture first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardSharedStructures.Security;
using System.Globalization;

namespace BoardClientLibrary.Utilities
{
    public static class SecurityUtils
    {
        /// <summary>
        /// Produces a header row, then one row per user, tab-separated with CRLF line ends. The
        /// profile is the first whose ProfileName equals the user's CommonProfile. When none
        /// matches, the four profile columns stay empty because the null values append nothing.
        /// </summary>
        public static string ExportAuthObjects(List<BoardAuthenticationObject> users, List<BoardSecurityProfile> profiles)
        {
            var txtResult = new System.Text.StringBuilder();
            txtResult.Append("Name");
            txtResult.Append("\t");
            txtResult.Append("Type");
            txtResult.Append("\t");
            txtResult.Append("Group");
            txtResult.Append("\t");
            txtResult.Append("Profile");
            txtResult.Append("\t");
            txtResult.Append("LicenseAssingMode");
            txtResult.Append("\t");
            txtResult.Append("License");
            txtResult.Append("\t");
            txtResult.Append("OfficeAddin");
            txtResult.Append("\t");
            txtResult.Append("DBProfile");
            txtResult.Append("\r\n");
            
            foreach (var usr in users)
            {
                var sp = profiles.FirstOrDefault(x => x.ProfileName == usr.CommonProfile);

                txtResult.Append(usr.Name);
                txtResult.Append("\t");
                txtResult.Append(usr.TypeDescription);
                txtResult.Append("\t");
                txtResult.Append(usr.WindowsGroup);
                txtResult.Append("\t");
                txtResult.Append(usr.CommonProfile);
                txtResult.Append("\t");
                txtResult.Append(sp?.LicenseAssignMode);
                txtResult.Append("\t");
                txtResult.Append(sp?.License);
                txtResult.Append("\t");
                txtResult.Append(sp?.IsMSOfficeEnabled);
                txtResult.Append("\t");
                txtResult.Append(sp?.DatabaseDefaultProfile);
                txtResult.Append("\r\n");
                
            }

            return txtResult.ToString();
        }

        public static List<CultureInfo> GetAllLanguages(string currentLanguage)
        {
            // A non-empty name that is a neutral culture, such as "en", selects the neutral list,
            // while "en-US", null or empty selects specific cultures. An unknown name makes the
            // CultureInfo constructor throw.
            bool isNeutralCulture = (!string.IsNullOrEmpty(currentLanguage)) && CultureInfo.GetCultures(CultureTypes.NeutralCultures).Contains(new CultureInfo(currentLanguage));

            var result = new List<CultureInfo>(CultureInfo.GetCultures(isNeutralCulture ? CultureTypes.NeutralCultures : CultureTypes.SpecificCultures));
            // Removing before inserting at index 0 keeps the invariant culture first and present
            // exactly once.
            result.Remove(CultureInfo.InvariantCulture);

            result.Insert(0, CultureInfo.InvariantCulture);

            return result;
        }
    }
}
