using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

namespace SessionTester
{
    class DB_Utils
    {
        public static readonly string DB_PATH = @"C:\Board\Database";
        static readonly string BACKUP_PATH = @"C:\Board\Database_Backup";

        private delegate void readStdOutDelegate();

        /// <summary>
        /// Saves a copy of all the databases that are currently put in place into a different location. 
        /// To be called each time a test session is recorded or played. This is necessary since the 
        /// system might require database files that the tester did not have (i.e., recording failed 
        /// on a certain database, while the client still uses it).
        /// </summary>
        public static void BackupOriginalDatabases()
        {
            //clean "safe" copy location
            if (Directory.Exists(BACKUP_PATH))
                Directory.Delete(BACKUP_PATH, true);

            //move database files to safe location
            Directory.Move(DB_PATH, BACKUP_PATH);
        }

        /// <summary>
        /// Restores previously safely moved database directory to its original position (this allows
        /// to replay the actual session while its databases are being used only at playing time).
        /// </summary>
        public static void RestoreOriginalDatabases()
        {
            //clean original location
            if (Directory.Exists(DB_PATH))
                Directory.Delete(DB_PATH, true);

            //restore
            Directory.Move(BACKUP_PATH, DB_PATH);
        }

        /// <summary>
        /// Copies all databases into the specified directory path
        /// </summary>
        /// <param name="dir"></param>
        public static void SaveDatabases(string dir)
        {
            if (!Directory.Exists(dir))
                Directory.CreateDirectory(dir);

            // Same-named files in dir are overwritten, but files already there and absent from
            // DB_PATH are kept.
            CopyAll(new DirectoryInfo(DB_PATH), new DirectoryInfo(dir));
        }

        /// <summary>
        /// Saves a copy of the recorded databases into the proper directory (just before recording of the
        /// session begins - since this method should really be invoked only during playback).
        /// </summary>
        /// <param name="sessionDir"></param>
        public static void CopySessionDatabasesToSystem(string sessionDir)
        {
            //clean original location
            if (Directory.Exists(DB_PATH))
                Directory.Delete(DB_PATH, true);

            // DB_PATH is recreated empty, so afterwards it holds only the session's
            // DATABASE_BEFORE snapshot. If that subfolder is missing, CopyAll throws.
            Directory.CreateDirectory(DB_PATH);

            CopyAll(new DirectoryInfo(sessionDir + @"\DATABASE_BEFORE"), new DirectoryInfo(DB_PATH));
        }
        

        /// <summary>
        /// Compare each file in a directory structure to the one in the same position of another
        /// directory structure
        /// </summary>
        /// <param name="firstPath"></param>
        /// <param name="secondPath"></param>
        /// <returns></returns>
        public static string Compare(string firstPath, string secondPath)
        {
            string message = "";
            DirectoryInfo firstDir = new DirectoryInfo(firstPath);

            // The comparison goes one way only: files or folders present only under secondPath are
            // not reported. An empty return means everything matched.
            foreach (FileInfo fi in firstDir.GetFiles())
            {
                string newFile = secondPath + @"\" + fi.Name;
                if (!File.Exists(newFile))
                    message += newFile + " does not exist in session dir.\r\n";
                else if (!CompareFiles(fi.FullName, newFile))
                    message += fi.FullName + " different from session file.\r\n";
            }

            foreach (DirectoryInfo di in firstDir.GetDirectories())
            {
                string newDir = secondPath + @"\" + di.Name;
                if (!Directory.Exists(newDir))
                    message += newDir + "does not exist in session dir.\r\n";
                else
                    message += Compare(di.FullName, newDir);
            }

            return message;
        }

        /// <summary>
        /// Compares two files and return a bool value indicating whether they are equal
        /// </summary>
        /// <param name="file1"></param>
        /// <param name="file2"></param>
        /// <returns></returns>
        private static bool CompareFiles(string file1, string file2)
        {
            // Both files are read whole into memory before hashing.
            FileStream fsA = new FileStream(file1, FileMode.Open, FileAccess.Read);
            byte[] bytesA = new byte[fsA.Length];
            fsA.Read(bytesA, 0, (int)fsA.Length);
            fsA.Flush();
            fsA.Close();
            fsA = new FileStream(file2, FileMode.Open, FileAccess.Read);
            byte[] bytesB = new byte[fsA.Length];
            fsA.Read(bytesB, 0, (int)fsA.Length);
            fsA.Flush();
            fsA.Close();

            // Files are equal when their SHA-1 digests match. Each 20-byte digest becomes a
            // 28-character Base64 string, and those strings are compared.
            HashAlgorithm sha1 = new SHA1CryptoServiceProvider();
            byte[] HashResultA = sha1.ComputeHash(bytesA);
            byte[] HashResultB = sha1.ComputeHash(bytesB);
            string HashResultASt = Convert.ToBase64String(HashResultA);
            string HashResultBSt = Convert.ToBase64String(HashResultB);

            return HashResultASt == HashResultBSt;
        }

        /// <summary>
        /// Copies all contents of one directory into another
        /// </summary>
        /// <param name="source"></param>
        /// <param name="target"></param>
        private static void CopyAll(DirectoryInfo source, DirectoryInfo target)
        {
            // The target is created if missing, so callers need not create it first.
            if (!Directory.Exists(target.FullName))
                Directory.CreateDirectory(target.FullName);

            // Copy each file into it's new directory.
            foreach (FileInfo fi in source.GetFiles())
            {
                // true overwrites an existing file of the same name.
                fi.CopyTo(Path.Combine(target.ToString(), fi.Name), true);
            }

            // Copy each subdirectory using recursion.
            foreach (DirectoryInfo diSourceSubDir in source.GetDirectories())
            {
                // CreateSubdirectory also succeeds when the subfolder already exists, so copying
                // into a filled target merges the contents.
                DirectoryInfo nextTargetSubDir =
                    target.CreateSubdirectory(diSourceSubDir.Name);
                CopyAll(diSourceSubDir, nextTargetSubDir);
            }
        }
    }
}
