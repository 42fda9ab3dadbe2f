/*
 * Checks DB_Utils.Compare, which compares a folder against a session folder and returns text
 * listing each difference, empty when they match. Each test instance writes into its own new
 * folder under the temporary path.
 */
using System;
using System.IO;
using SessionTester;
using Xunit;

namespace BoardClientLibrary.Tests
{
    public class DB_UtilsTests
    {
        // Compare joins the second path with Windows separators; on Linux those name single entries of the parent folder.
        private readonly string root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        /// <summary>
        /// Writes a file under root, creating its parent folders first, and returns the full path
        /// for expected messages.
        /// </summary>
        private string Write(string path, string text)
        {
            string full = Path.Combine(root, path);
            Directory.CreateDirectory(Path.GetDirectoryName(full));
            File.WriteAllText(full, text);
            return full;
        }

        [Fact]
        public void EqualFoldersGiveNoMessage()
        {
            Write("first/db.cfg", "a");
            Write("first/Sales/cube.dat", "b");
            Write("second\\db.cfg", "a");
            // On Linux the backslash file path below is a single file in root, so this entry is
            // what the Sales subfolder check finds there; on Windows Write would create it anyway.
            Directory.CreateDirectory(Path.Combine(root, "second\\Sales"));
            Write("second\\Sales\\cube.dat", "b");

            Assert.Equal("", DB_Utils.Compare(Path.Combine(root, "first"), Path.Combine(root, "second")));
        }

        [Fact]
        public void ADifferingFileAndAMissingSubfolderAreReported()
        {
            string changed = Write("first/db.cfg", "a");
            Write("first/Sales/cube.dat", "b");
            Write("second\\db.cfg", "changed");

            string message = DB_Utils.Compare(Path.Combine(root, "first"), Path.Combine(root, "second"));

            // A differing file is reported by its path in the first folder.
            Assert.Contains(changed + " different from session file.", message);
            Assert.Contains(Path.Combine(root, "second") + "\\Sales" + "does not exist in session dir.", message);
        }

        [Fact]
        public void AFileMissingFromTheSessionFolderIsReported()
        {
            Write("first/db.cfg", "a");

            // A file found only in the first folder yields one line naming the expected session
            // path, ended by CRLF.
            Assert.Equal(Path.Combine(root, "second") + "\\db.cfg does not exist in session dir.\r\n",
                DB_Utils.Compare(Path.Combine(root, "first"), Path.Combine(root, "second")));
        }
    }
}
