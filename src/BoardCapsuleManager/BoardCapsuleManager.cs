using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Security;
using System.Text.RegularExpressions;
using BoardSharedStructures;
using BoardUtilities;

namespace BoardCapsuleManager
{
    public static class BoardCapsuleManager
    {
        /// <summary>
        /// The folder where the media of the capsules and the BLOBs of the cubes are cached, ending with a separator.
        /// </summary>
        public static readonly string TMP_MEDIA_DIRECTORY = Path.Combine(Path.GetTempPath(), "Board", "Media") + Path.DirectorySeparatorChar;

        private static readonly Regex DatabaseValues = new Regex(@"(?<head>\s(DefaultDatabase|DatabaseName|Database|DbName)="")(?<value>[^""]*)(?<tail>"")|(?<head><(?<tag>(\w+:)?(\w+\.)?(DefaultDatabase|DatabaseName|Database|DbName))(\s[^>]*)?>)(?<value>[^<]*)(?<tail></\k<tag>>)");
        private static readonly Regex ScreenFilters = new Regex(@"<Screen\.Filters>.*?</Screen\.Filters>", RegexOptions.Singleline);
        private static readonly Regex SharedStrings = new Regex(@"<(?<tag>[\w:.]+) z:Id=""(?<id>\d+)""[^>]*>(?<value>[^<]*)</\k<tag>>");
        private static readonly Regex StringReferences = new Regex(@"<(?<tag>[\w:.]+) z:Ref=""(?<id>\d+)"" i:nil=""true""(?<rest>[^>]*)/>");
        private static readonly Regex FiltersKeys = new Regex(@"(?<head>\sx:Key="")(?<value>[^""]*)(?<tail>"")");

        /// <summary>
        /// True when the rights give the access asked for on the folder of a server path (or on the path, for a folder):
        /// the rights of the nearest folder that has some apply.
        /// </summary>
        public static bool RequestPermission(string path, Dictionary<string, TSECURITYACCESS> folderAccessRights, TSECURITYACCESS access, bool isFolder)
        {
            string folder = isFolder ? path : ParentFolder(path);
            while (folder != null)
            {
                TSECURITYACCESS rights;
                if (folderAccessRights.TryGetValue(folder, out rights))
                {
                    return (rights & access) == access;
                }
                folder = ParentFolder(folder);
            }
            return false;
        }

        private static string ParentFolder(string path)
        {
            int separator = path.TrimEnd('\\', '/').LastIndexOfAny(new[] { '\\', '/' });
            return separator < 0 ? (path.Length > 0 ? string.Empty : null) : path.Substring(0, separator);
        }

        /// <summary>
        /// Renames databases inside a local capsule file: in its screens and procedures, and as default database of its procedures.
        /// The names come HTML-encoded.
        /// </summary>
        public static void LocalRenameCapsuleDatabases(string path, List<RenameDatabaseName> renameDbList)
        {
            using (var archive = new ZipArchive(File.Open(path, FileMode.Open), ZipArchiveMode.Update))
            {
                foreach (var entry in archive.Entries.Where(e => e.Name.EndsWith(".bscr") || e.Name.EndsWith(".bpr")).ToList())
                {
                    string xml;
                    using (var reader = new StreamReader(entry.Open()))
                    {
                        xml = reader.ReadToEnd();
                    }
                    string renamed = RenameDatabasesInXml(xml, renameDbList);
                    if (renamed != xml)
                    {
                        ReplaceEntry(archive, entry, TextStream(renamed));
                    }
                }

                var capsuleEntry = archive.GetEntry("Capsule.bcps");
                if (capsuleEntry != null)
                {
                    Capsule cps;
                    using (var stream = capsuleEntry.Open())
                    {
                        cps = SerializationHelper.DeserializeCapsuleFromStream(stream);
                    }
                    RenameProceduresDatabases(cps, renameDbList);
                    using (var stream = SerializationHelper.SerializeCapsuleToStream(cps))
                    {
                        stream.Position = 0;
                        ReplaceEntry(archive, capsuleEntry, stream);
                    }
                }
            }
        }

        /// <summary>
        /// Renames the databases named by the database members of a screen or procedure (as XML attributes or elements)
        /// and by the keys of the screen's filters; the names may come HTML-encoded.
        /// </summary>
        public static string RenameDatabasesInXml(string xml, List<RenameDatabaseName> renameDbList)
        {
            // A procedure writes a string once and refers to it where it stands again: each place gets its own copy,
            // so that a database is renamed where it names a database only.
            var strings = SharedStrings.Matches(xml).Cast<Match>().ToDictionary(m => m.Groups["id"].Value, m => m.Groups["value"].Value);
            xml = StringReferences.Replace(xml, m => strings.ContainsKey(m.Groups["id"].Value)
                ? "<" + m.Groups["tag"].Value + m.Groups["rest"].Value + ">" + strings[m.Groups["id"].Value] + "</" + m.Groups["tag"].Value + ">" : m.Value);
            foreach (var rename in renameDbList)
            {
                string oldName = WebUtility.HtmlDecode(rename.OldDbName);
                string newName = SecurityElement.Escape(WebUtility.HtmlDecode(rename.NewDbName));
                MatchEvaluator renameValue = m => WebUtility.HtmlDecode(m.Groups["value"].Value) == oldName ? m.Groups["head"].Value + newName + m.Groups["tail"].Value : m.Value;
                xml = DatabaseValues.Replace(xml, renameValue);
                xml = ScreenFilters.Replace(xml, f => FiltersKeys.Replace(f.Value, renameValue));
            }
            return xml;
        }

        /// <summary>
        /// Renames the default databases of the procedures that the capsule lists.
        /// </summary>
        public static void RenameProceduresDatabases(Capsule cps, List<RenameDatabaseName> renameDbList)
        {
            foreach (var procedure in cps.ProceduresList)
            {
                var rename = renameDbList.FirstOrDefault(r => WebUtility.HtmlDecode(r.OldDbName) == procedure.DefaultDatabase);
                if (rename != null)
                {
                    procedure.DefaultDatabase = WebUtility.HtmlDecode(rename.NewDbName);
                }
            }
        }

        private static Stream TextStream(string text)
        {
            return new MemoryStream(System.Text.Encoding.UTF8.GetBytes(text));
        }

        private static void ReplaceEntry(ZipArchive archive, ZipArchiveEntry entry, Stream content)
        {
            string name = entry.FullName;
            entry.Delete();
            using (var target = archive.CreateEntry(name).Open())
            {
                content.CopyTo(target);
            }
        }
    }
}
