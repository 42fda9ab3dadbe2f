using System;
using System.IO;
using System.IO.Compression;

namespace BoardCapsuleManager
{
    /// <summary>
    /// Reads, writes and deletes the entries of a zip file (a local capsule).
    /// </summary>
    public static class Zipper
    {
        /// <summary>
        /// A copy of an entry, from its start; EntryNotFoundException when the zip file has no such entry.
        /// </summary>
        public static Stream ReadFromZip(string zipPath, string entryName)
        {
            using (var archive = OpenZip(zipPath, ZipArchiveMode.Read))
            {
                var entry = archive.GetEntry(entryName);
                if (entry == null)
                {
                    throw new EntryNotFoundException(zipPath, entryName);
                }
                var copy = new MemoryStream();
                using (var content = entry.Open())
                {
                    content.CopyTo(copy);
                }
                copy.Position = 0;
                return copy;
            }
        }

        /// <summary>
        /// Writes the stream, from where it stands, as an entry of the zip file, which is made if missing. An entry with that name is replaced
        /// when overwrite is true; otherwise it is kept and nothing is written.
        /// </summary>
        public static void WriteInZip(Stream content, string zipPath, string entryName, bool overwrite)
        {
            using (var archive = OpenZip(zipPath, ZipArchiveMode.Update))
            {
                var existing = archive.GetEntry(entryName);
                if (existing != null)
                {
                    if (!overwrite)
                    {
                        return;
                    }
                    existing.Delete();
                }
                using (var target = archive.CreateEntry(entryName).Open())
                {
                    content.CopyTo(target);
                }
            }
        }

        /// <summary>
        /// Deletes an entry of the zip file, if it has it.
        /// </summary>
        public static void DeleteInZip(string zipPath, string entryName)
        {
            using (var archive = OpenZip(zipPath, ZipArchiveMode.Update))
            {
                var entry = archive.GetEntry(entryName);
                if (entry != null)
                {
                    entry.Delete();
                }
            }
        }

        private static ZipArchive OpenZip(string zipPath, ZipArchiveMode mode)
        {
            var file = mode == ZipArchiveMode.Read ? File.OpenRead(zipPath) : File.Open(zipPath, FileMode.OpenOrCreate);
            return new ZipArchive(file, mode);
        }
    }

    /// <summary>
    /// A zip file without the entry asked for.
    /// </summary>
    [Serializable]
    public class EntryNotFoundException : Exception
    {
        public EntryNotFoundException(string zipPath, string entryName)
            : base(string.Format("'{0}' has no entry '{1}'.", zipPath, entryName))
        {
        }
    }
}
