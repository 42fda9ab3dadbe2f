/*
 * Checks licence tiers against the default unlicensed context, the password rule for the first
 * user, the tab-separated export of users with their security profile, and the list of UI
 * languages built from a culture name.
 */
using System.Collections.Generic;
using System.Globalization;
using BoardBaseClasses;
using BoardClientLibrary.Utilities;
using BoardSharedStructures.Security;
using Xunit;

namespace BoardClientLibrary.Tests
{
    public class LicenceAndSecurityTests
    {
        [Fact]
        public void TheClientIsUnlicensedSoNoTierIsReached()
        {
            // With the default Unlicensed type, IsAtLeast holds only for Unlicensed itself, and
            // IsExactly matches only Unlicensed among the two types checked.
            Assert.Equal(LicenseType.Unlicensed, BoardContext.Current.AssignedLicenseType);
            Assert.False(LicenseUtils.IsAtLeast(LicenseType.Version3));
            Assert.True(LicenseUtils.IsAtLeast(LicenseType.Unlicensed));
            Assert.True(LicenseUtils.IsExactly(LicenseType.Unlicensed));
            Assert.False(LicenseUtils.IsExactly(LicenseType.Version3));
        }

        /// <summary>
        /// Accepted only with eight characters mixing upper case, lower case and a digit: seven
        /// characters, a missing case or a missing digit fail, and null fails without throwing.
        /// </summary>
        [Theory]
        [InlineData("Abcdefg1", true)]
        [InlineData("Abcdef1", false)]
        [InlineData("abcdefg1", false)]
        [InlineData("ABCDEFG1", false)]
        [InlineData("Abcdefgh", false)]
        [InlineData(null, false)]
        public void TheFirstUsersPasswordNeedsEightCharactersWithUpperLowerAndDigit(string password, bool accepted)
        {
            string message = "Please enter a valid password";

            // message is passed by ref: an accepted password leaves it unchanged, a rejected one
            // replaces it, and it is never empty.
            Assert.Equal(accepted, SecurityServiceUtils.CheckPasswordComplexity(password, ref message));
            Assert.Equal(accepted, message == "Please enter a valid password");
            Assert.NotEmpty(message);
        }

        [Fact]
        public void UsersAreExportedWithTheirProfileAsTabbedText()
        {
            var users = new List<BoardAuthenticationObject>
                        {
                            new BoardAuthenticationObject { Name = "ann", TypeDescription = "User", WindowsGroup = "SALES", CommonProfile = "Analyst" },
                            new BoardAuthenticationObject { Name = "bob", TypeDescription = "User", CommonProfile = "Gone" }
                        };
            var profiles = new List<BoardSecurityProfile>
                           {
                               new BoardSecurityProfile { ProfileName = "Analyst", LicenseAssignMode = "Named", License = LicenseType.Version3, IsMSOfficeEnabled = true, DatabaseDefaultProfile = "Read" }
                           };

            // bob has no WindowsGroup and a profile name that no profile matches, so his Group
            // field and the four profile fields come out empty while the tabs remain; every line
            // ends with CRLF.
            var text = SecurityUtils.ExportAuthObjects(users, profiles);

            Assert.Equal("Name\tType\tGroup\tProfile\tLicenseAssingMode\tLicense\tOfficeAddin\tDBProfile\r\n"
                         + "ann\tUser\tSALES\tAnalyst\tNamed\tVersion3\tTrue\tRead\r\n"
                         + "bob\tUser\t\tGone\t\t\t\t\r\n", text);
        }

        [Fact]
        public void TheLanguagesStartWithTheInvariantCulture()
        {
            // A neutral name such as "it" yields neutral cultures, and null yields specific ones
            // such as it-IT; both lists start with the invariant culture, which the specific list
            // holds only once.
            var neutral = SecurityUtils.GetAllLanguages("it");
            var specific = SecurityUtils.GetAllLanguages(null);

            Assert.Equal(CultureInfo.InvariantCulture, neutral[0]);
            Assert.Contains(new CultureInfo("it"), neutral);
            Assert.DoesNotContain(new CultureInfo("it-IT"), neutral);
            Assert.Equal(CultureInfo.InvariantCulture, specific[0]);
            Assert.Contains(new CultureInfo("it-IT"), specific);
            Assert.Single(specific.FindAll(c => c.Equals(CultureInfo.InvariantCulture)));
        }
    }
}
