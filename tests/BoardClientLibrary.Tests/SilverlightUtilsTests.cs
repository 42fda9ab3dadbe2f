/*
 * Checks that the temp and print folders are created on request, and that a later GetPrintPath
 * call removes the entries in them that are older than an hour while newer ones stay.
 */
using System;
using System.IO;
using Xunit;

namespace BoardClientLibrary.Tests
{
    public class SilverlightUtilsTests
    {
        [Fact]
        public void TheFoldersAreMadeAndEntriesOlderThanAnHourAreCleanedUp()
        {
            string temp = SilverlightUtils.GetTempPath();
            string print = SilverlightUtils.GetPrintPath();
            Assert.True(Directory.Exists(temp));
            Assert.True(Directory.Exists(print));

            string oldFile = Path.Combine(temp, Guid.NewGuid() + ".png");
            // This image file is made inside the temp folder at the current time, so it is the
            // entry that must survive.
            string newFile = SilverlightUtils.GetSilverlightImagePath(Guid.NewGuid());
            File.WriteAllText(oldFile, "old");
            File.WriteAllText(newFile, "new");
            // Mono on Linux reports the last write time as the creation time, so both are set back
            File.SetCreationTime(oldFile, DateTime.Now.AddHours(-2));
            File.SetLastWriteTime(oldFile, DateTime.Now.AddHours(-2));
            string oldDir = Directory.CreateDirectory(Path.Combine(print, Guid.NewGuid().ToString())).FullName;
            string newDir = Directory.CreateDirectory(Path.Combine(print, Guid.NewGuid().ToString())).FullName;
            // Both times are set back on the folder as well, matching the files.
            Directory.SetCreationTime(oldDir, DateTime.Now.AddHours(-2));
            Directory.SetLastWriteTime(oldDir, DateTime.Now.AddHours(-2));

            // This one call clears the two-hour-old file in the temp folder as well as the old
            // folder under the print path.
            SilverlightUtils.GetPrintPath();

            Assert.False(File.Exists(oldFile));
            Assert.True(File.Exists(newFile));
            Assert.False(Directory.Exists(oldDir));
            Assert.True(Directory.Exists(newDir));
        }
    }
}
