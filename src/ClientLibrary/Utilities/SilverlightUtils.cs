/*
 * Hands out temporary folders under the user's temp directory, creating them on demand. Each
 * request first prunes entries more than an hour old. Image paths are built inside the temp folder
 * from a GUID.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace BoardClientLibrary
{
    public static class SilverlightUtils
	{
        static readonly string _tempPath = Path.GetTempPath() + "Board\\SilverlightTempFiles";
        /// <summary>
        /// The print folder lies inside the temp folder. Because CreateDirectory also creates
        /// missing parent folders, GetPrintPath leaves _tempPath in place before CleanUp lists it.
        /// </summary>
        static readonly string _printPath = Path.GetTempPath() + "Board\\SilverlightTempFiles\\Print";


        public static string GetPrintPath()
        {
            if (!Directory.Exists(_printPath))
                Directory.CreateDirectory(_printPath);
            CleanUp();
            return _printPath;
        }

        public static string GetTempPath()
        {
            if (!Directory.Exists(_tempPath))
                Directory.CreateDirectory(_tempPath);
            CleanUp();
            return _tempPath;
        }

        private static void CleanUp()
        {
            // Only files directly in _tempPath are checked here; the Print subfolder itself is
            // never removed.
            var files = new List<string>(Directory.GetFiles(_tempPath));
            foreach (var file in files)
            {
                try
                {
                    DateTime now = DateTime.Now;
                    TimeSpan diff = now.Subtract(File.GetCreationTime(file));

                    // Age is measured from creation time. A file that cannot be deleted, for
                    // example one still in use, is ignored and retried on a later call.
                    if (diff.TotalHours >= 1)
                        File.Delete(file);
                }
                catch { }
            }

            if (Directory.Exists(_printPath))
            {
                var dirs = new List<string>(Directory.GetDirectories(_printPath));
                foreach (var dir in dirs)
                {
                    try
                    {
                        if (DateTime.Now.Subtract(Directory.GetCreationTime(dir)).TotalHours >= 1)
                            Directory.Delete(dir, true);
                    }
                    catch { }
                }
            }
        }

        public static string GetSilverlightImagePath(Guid ID)
        {
            // For example, a given ID yields "<temp>\Board\SilverlightTempFiles\<id>.png". The
            // call also prunes old files first.
            return String.Format("{0}\\{1}.png", GetTempPath(), ID.ToString());
        }
	}
}
