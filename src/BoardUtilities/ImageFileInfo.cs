using System;
using System.IO;

namespace BoardUtilities
{
    /// <summary>
    /// Reads and stamps when an image file was last written.
    /// </summary>
    public static class ImageFileInfo
    {
        /// <summary>
        /// When the file was last written; DateTime.MinValue when there is no such file.
        /// </summary>
        public static DateTime GetLastModified(string path)
        {
            return File.Exists(path) ? File.GetLastWriteTime(path) : DateTime.MinValue;
        }

        public static void SetLastWriteTime(string path, DateTime lastWriteTime)
        {
            File.SetLastWriteTime(path, lastWriteTime);
        }
    }
}
