// Stand-in for the Board server's capsule store (BoardServerInterface.BoardServerInterface): each server capsule is a folder
// under Folder\Capsules holding the entries a local capsule zips (Capsule.bcps, <guid>.bscr, Procedures\*.bpr, Media\*.bmf);
// database procedures are files under Folder\Procedures\<database>.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BoardSharedStructures;
using BoardUtilities;

namespace BoardServerInterface
{
    public static partial class BoardServerInterface
    {
        public static Capsule GetCapsule(string capsulePath)
        {
            using (var stream = File.OpenRead(CapsuleEntry(capsulePath, "Capsule.bcps")))
            {
                return SerializationHelper.DeserializeCapsuleFromStream(stream);
            }
        }

        public static void SaveCapsule(Capsule cps)
        {
            using (var stream = SerializationHelper.SerializeCapsuleToStream(cps))
            {
                stream.Position = 0;
                WriteEntry(CapsuleEntry(cps.Path, "Capsule.bcps"), stream);
            }
        }

        /// <summary>
        /// Copies a capsule with all its entries.
        /// </summary>
        public static void CopyCapsuleFile(string sourcePath, string targetPath)
        {
            string source = CapsuleFolder(sourcePath);
            foreach (var file in Directory.GetFiles(source, "*", System.IO.SearchOption.AllDirectories))
            {
                string target = Path.Combine(CapsuleFolder(targetPath), file.Substring(source.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target, true);
            }
        }

        /// <summary>
        /// Renames databases in the screens and procedures of a capsule and as default database of its procedures.
        /// </summary>
        public static void RenameCapsuleDatabases(string capsulePath, List<RenameDatabaseName> renameDbList)
        {
            foreach (var file in Directory.GetFiles(CapsuleFolder(capsulePath), "*", System.IO.SearchOption.AllDirectories).Where(f => f.EndsWith(".bscr") || f.EndsWith(".bpr")))
            {
                File.WriteAllText(file, BoardCapsuleManager.BoardCapsuleManager.RenameDatabasesInXml(File.ReadAllText(file), renameDbList));
            }
            var cps = GetCapsule(capsulePath);
            cps.Path = capsulePath;
            BoardCapsuleManager.BoardCapsuleManager.RenameProceduresDatabases(cps, renameDbList);
            SaveCapsule(cps);
        }

        public static CapsuleTileProperties GetCapsuleTileProperties(string capsulePath)
        {
            using (var stream = File.OpenRead(CapsuleEntry(capsulePath, "CapsuleTileProperties.bcps")))
            {
                return SerializationHelper.DeserializeCapsuleTilePropertiesFromStream(stream);
            }
        }

        public static void SaveCapsuleTileProperties(string capsulePath, CapsuleTileProperties properties)
        {
            using (var stream = SerializationHelper.SerializeCapsuleTilePropertiesToStream(properties))
            {
                stream.Position = 0;
                WriteEntry(CapsuleEntry(capsulePath, "CapsuleTileProperties.bcps"), stream);
            }
        }

        /// <summary>
        /// A screen of a capsule, with when it was last saved.
        /// </summary>
        public static Stream GetScreen(string capsulePath, Guid screenGuid, out DateTime lastSaved)
        {
            string file = CapsuleEntry(capsulePath, screenGuid + ".bscr");
            lastSaved = File.GetLastWriteTime(file);
            return new MemoryStream(File.ReadAllBytes(file));
        }

        public static void SaveScreen(Guid screenGuid, Stream screen, string capsulePath)
        {
            screen.Position = 0;
            WriteEntry(CapsuleEntry(capsulePath, screenGuid + ".bscr"), screen);
        }

        public static void DeleteScreen(string capsulePath, Guid screenGuid, ScreenType screenType)
        {
            File.Delete(CapsuleEntry(capsulePath, screenGuid + ".bscr"));
        }

        /// <summary>
        /// The procedures of a database, as their file names ("name" or "name#!!#description").
        /// </summary>
        public static List<string> GetDatabaseProcedures(string dbName)
        {
            string folder = DatabaseProceduresFolder(dbName);
            return Directory.Exists(folder) ? Directory.GetFiles(folder, "*.bpr").Select(Path.GetFileNameWithoutExtension).ToList() : new List<string>();
        }

        public static string LoadCapsuleProcedure(string capsulePath, string procedurePath)
        {
            return File.ReadAllText(CapsuleEntry(capsulePath, procedurePath));
        }

        public static void SaveCapsuleProcedure(string capsulePath, string procedurePath, string procedure)
        {
            WriteText(CapsuleEntry(capsulePath, procedurePath), procedure);
        }

        public static void DeleteCapsuleProcedure(string capsulePath, string procedurePath)
        {
            File.Delete(CapsuleEntry(capsulePath, procedurePath));
        }

        public static string LoadDatabaseProcedure(string dbName, string procedurePath)
        {
            return File.ReadAllText(DatabaseProcedure(dbName, procedurePath));
        }

        public static void SaveDatabaseProcedure(string dbName, string procedurePath, string procedure)
        {
            WriteText(DatabaseProcedure(dbName, procedurePath), procedure);
        }

        public static void DeleteDatabaseProcedure(string dbName, string procedurePath)
        {
            File.Delete(DatabaseProcedure(dbName, procedurePath));
        }

        /// <summary>
        /// Adds an image file to a capsule, in place of the image with that Guid if it has one.
        /// </summary>
        public static void AddMedia(string capsulePath, string filePath, Guid mediaGuid, bool force)
        {
            string target = MediaEntry(capsulePath, mediaGuid);
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(filePath, target, true);
        }

        /// <summary>
        /// Extracts an image of a capsule into the temp media folder.
        /// </summary>
        public static void GetMedia(string capsulePath, Guid mediaGuid)
        {
            File.Copy(MediaEntry(capsulePath, mediaGuid), BoardCapsuleManager.BoardCapsuleManager.TMP_MEDIA_DIRECTORY + mediaGuid, true);
        }

        public static void DeleteMedia(string capsulePath, Guid mediaGuid)
        {
            File.Delete(MediaEntry(capsulePath, mediaGuid));
        }

        private static string CapsuleFolder(string capsulePath)
        {
            return Path.Combine(Folder, "Capsules", ToLocalPath(capsulePath));
        }

        private static string CapsuleEntry(string capsulePath, string entryName)
        {
            return Path.Combine(CapsuleFolder(capsulePath), ToLocalPath(entryName));
        }

        private static string MediaEntry(string capsulePath, Guid mediaGuid)
        {
            return CapsuleEntry(capsulePath, Path.Combine("Media", mediaGuid + ".bmf"));
        }

        private static string DatabaseProceduresFolder(string dbName)
        {
            return Path.Combine(Folder, "Procedures", dbName);
        }

        private static string DatabaseProcedure(string dbName, string procedurePath)
        {
            return Path.Combine(DatabaseProceduresFolder(dbName), Path.GetFileName(ToLocalPath(procedurePath)));
        }

        private static string ToLocalPath(string serverPath)
        {
            return serverPath.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar).TrimStart(Path.DirectorySeparatorChar);
        }

        private static void WriteEntry(string file, Stream content)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using (var target = File.Create(file))
            {
                content.CopyTo(target);
            }
        }

        private static void WriteText(string file, string content)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, content);
        }
    }
}
