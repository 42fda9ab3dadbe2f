// Stand-in for the Board server's Valet calls (BoardServerInterface.BoardServerInterface): it detects uploaded sources
// against the data dictionary and the members of a loaded database, reads files from its folder, runs selects on the
// ODBC tables and the connector queries its caller loads into it, blends sources into the database and saves import
// protocols as files.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.RegularExpressions;
using BoardSharedStructures;
using BoardUtilities;
using ValetSharedStructures;
using ValetSharedStructures.TYPES_VLT;

namespace BoardServerInterface
{
    public static partial class BoardServerInterface
    {
        private static readonly Dictionary<string, ValetClass> _valets = new Dictionary<string, ValetClass>();
        private static readonly Dictionary<string, DataTable> _odbcTables = new Dictionary<string, DataTable>();
        private static readonly Dictionary<string, List<Tuple<BoardConnectorQuery, DataTable>>> _connectorQueries = new Dictionary<string, List<Tuple<BoardConnectorQuery, DataTable>>>();

        /// <summary>
        /// The folder of the server's Valet files, in its folder: the remote sources and, under each database, the saved protocols.
        /// </summary>
        public static string ValetFolder
        {
            get { return Path.Combine(Folder, "Valet"); }
        }

        /// <summary>
        /// Loads a table (by its TableName) into an ODBC source that the server reaches.
        /// </summary>
        public static void LoadOdbcTable(string connectionName, DataTable table)
        {
            _odbcTables[connectionName + "|" + table.TableName] = table;
        }

        /// <summary>
        /// Loads a query of a Board connector of a database, with the rows its source gives.
        /// </summary>
        public static void LoadConnectorQuery(string dbName, BoardConnectorQuery query, DataTable rows)
        {
            if (!_connectorQueries.ContainsKey(dbName))
            {
                _connectorQueries.Add(dbName, new List<Tuple<BoardConnectorQuery, DataTable>>());
            }
            _connectorQueries[dbName].Add(Tuple.Create(query, rows));
        }

        /// <summary>
        /// The queries of the Board connectors of a database.
        /// </summary>
        public static List<BoardConnectorQuery> BoardConnectorGetQueries(string dbName)
        {
            GetDatabase(dbName);
            List<Tuple<BoardConnectorQuery, DataTable>> queries;
            return _connectorQueries.TryGetValue(dbName, out queries) ? queries.Select(q => q.Item1).ToList() : new List<BoardConnectorQuery>();
        }

        /// <summary>
        /// Runs a query of the database's connectors on its connection, through the client's adapter: a copy of its rows.
        /// </summary>
        public static DataTable ExecuteQuery(string dbName, BoardConnectorAdapter adapter, BoardConnectorQuery query, BoardConnectorConnection connection)
        {
            if (adapter == null || connection != query.Connection)
            {
                throw new InvalidOperationException(string.Format("The query '{0}' cannot run without an adapter on its connection.", query.Name));
            }
            return _connectorQueries[dbName].First(q => q.Item1 == query).Item2.Copy();
        }

        /// <summary>
        /// Keeps the source for the database's Valet session and matches each column with the entity whose member codes
        /// hold most of its values: from half of them up, the column goes into that entity.
        /// </summary>
        public static ValetParamsClass ValetUploadAndDetect(string dbName, ValetClass valet)
        {
            var database = GetDatabase(dbName);
            valet = Cloner.Clone(valet);
            foreach (var col in valet.Params.ColsParams.Values.Where(c => c.ColType != ColTypeEnum.Collateral && !c.ColIgnore))
            {
                var values = new HashSet<string>(valet.Values[col.ColID].Where(v => v.Length > 0));
                var match = database.DataDictionary.Entities.Values
                    .Select(e => new { Entity = e, Pct = database.GetElements(e.Idx).Count(el => values.Contains(el.Code)) * 100 / Math.Max(values.Count, 1) })
                    .OrderByDescending(m => m.Pct).FirstOrDefault();
                if (match != null && match.Pct >= 50)
                {
                    col.ColType = ColTypeEnum.Entity;
                    col.BoardName = match.Entity.Extended;
                    col.MatchPct = (short)match.Pct;
                }
            }
            _valets[dbName] = valet;
            return Cloner.Clone(valet.Params);
        }

        /// <summary>
        /// Reads a delimited file of the server's folder and detects it as an uploaded source.
        /// </summary>
        public static ValetClass ValetDetectRemoteFile(string dbName, string fileName, bool bigData, bool flat, string encoding)
        {
            Dictionary<int, string[]> values;
            ValetMethods.ValetDateNamesLoad();
            var valet = ValetMethods.VLTSetValet(fileName, fileName, Path.Combine(ValetFolder, fileName), bigData, out values, false, flat, !flat, true, encoding);
            if (valet == null)
            {
                throw new InvalidOperationException(string.Format("The file \"{0}\" does not appear to be in a supported format", fileName));
            }
            valet.Params = ValetUploadAndDetect(dbName, valet);
            return valet;
        }

        /// <summary>
        /// Runs the protocol's "SELECT columns FROM table" on its ODBC source and writes the result, tab-delimited with
        /// a header, into the server's folder as the table name (or the selected table's) with .csv; returns the file's name.
        /// </summary>
        public static string ValetSqltoCsv(string dbName, ODBCDataReadProtocol protocol, string tableName, bool flat)
        {
            GetDatabase(dbName);
            var select = Regex.Match(protocol.SqlSelect, @"^\s*select\s+(.+?)\s+from\s+(\w+)\s*;?\s*$", RegexOptions.IgnoreCase);
            DataTable table;
            if (!select.Success || !_odbcTables.TryGetValue(protocol.ProtocolConnection.ConName + "|" + select.Groups[2].Value, out table))
            {
                throw new InvalidOperationException(string.Format("The select \"{0}\" cannot be run on \"{1}\".", protocol.SqlSelect, protocol.ProtocolConnection.ConName));
            }
            var columns = select.Groups[1].Value.Trim() == "*"
                ? table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray()
                : select.Groups[1].Value.Split(',').Select(c => c.Trim()).ToArray();
            var fileName = (tableName ?? table.TableName) + ".csv";
            Directory.CreateDirectory(ValetFolder);
            File.WriteAllLines(Path.Combine(ValetFolder, fileName), new[] { string.Join("\t", columns) }
                .Concat(table.Rows.Cast<DataRow>().Select(r => string.Join("\t", columns.Select(c => r[c] is DateTime ? ((DateTime)r[c]).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : Convert.ToString(r[c], CultureInfo.InvariantCulture))))));
            return fileName;
        }

        /// <summary>
        /// Takes the edited columns and relations for the database's Valet session and checks them against the source:
        /// a cube column must hold numbers, and each member of a related child column must go with one parent member.
        /// </summary>
        public static ValetParamsClass ValetDetectAndRenew(string dbName, ValetParamsClass valetParams)
        {
            var valet = GetValet(dbName);
            var renewed = Cloner.Clone(valetParams);
            renewed.Warnings.Clear();
            foreach (var col in renewed.ColsParams.Values.Where(c => c.ColType == ColTypeEnum.Cube && !c.ColIgnore
                && !valet.Values[c.ColID].All(v => v.Length == 0 || Number(v) != null)))
            {
                renewed.Warnings.Add(string.Format("The column '{0}' does not hold numbers: it cannot be a cube.", col.SourceName));
            }
            foreach (var relation in renewed.ColsLM.Where(r => r.Value).Select(r => r.Key))
            {
                var parents = valet.Values[relation.First];
                var children = valet.Values[relation.Second];
                if (Enumerable.Range(0, children.Length).GroupBy(i => children[i]).Any(g => g.Select(i => parents[i]).Distinct().Count() > 1))
                {
                    renewed.Warnings.Add(string.Format("A member of '{0}' goes with more than one member of '{1}'.",
                        renewed.ColsParams[relation.Second].BoardName, renewed.ColsParams[relation.First].BoardName));
                }
            }
            valet.Params = renewed;
            return Cloner.Clone(renewed);
        }

        /// <summary>
        /// Blends the database's Valet session into it: entity columns go into the entity with their Board name (made when
        /// missing), with a member for each new code (described by their collateral column); cube columns make the cubes
        /// missing; active relations relate the entities and their members; each row's cube values are loaded at its members.
        /// With replace, an entity keeps only the members of the source and a cube only its values.
        /// </summary>
        public static ServerResponse ValetBlend(string dbName, ValetParamsClass valetParams, bool replace)
        {
            var database = GetDatabase(dbName);
            var dd = database.DataDictionary;
            var valet = GetValet(dbName);
            valet.Params = Cloner.Clone(valetParams);
            var entities = new Dictionary<int, Entity>();
            foreach (var col in valetParams.ColsParams.Values.Where(c => !c.ColIgnore && c.ColType == ColTypeEnum.Entity))
            {
                var entity = dd.Entities.Values.FirstOrDefault(e => e.Extended == col.BoardName);
                if (entity == null)
                {
                    entity = new Entity { Idx = dd.Entities.Keys.DefaultIfEmpty().Max() + 1, Extended = col.BoardName, CoreEntity = new CoreEntity { Description = col.BoardName } };
                    dd.Entities.Add(entity.Idx, entity);
                }
                var codes = valet.Values[col.ColID];
                var descriptions = col.ColIDdesc == 0 ? codes : valet.Values[col.ColIDdesc];
                if (replace)
                {
                    database.GetElements(entity.Idx).RemoveAll(e => !codes.Contains(e.Code));
                }
                for (int i = 0; i < codes.Length; i++)
                {
                    var elements = database.GetElements(entity.Idx);
                    if (codes[i].Length > 0 && !elements.Any(e => e.Code == codes[i]))
                    {
                        database.AddElement(entity.Idx, elements.Select(e => e.Idx).DefaultIfEmpty().Max() + 1, codes[i], descriptions[i]);
                    }
                }
                entities[col.ColID] = entity;
            }
            foreach (var col in valetParams.ColsParams.Values.Where(c => !c.ColIgnore && c.ColType == ColTypeEnum.Cube && !dd.Cubes.Any(cube => cube.Extended == c.BoardName)))
            {
                dd.Cubes.Add(new Cube { Extended = col.BoardName });
            }
            foreach (var relation in valetParams.ColsLM.Where(r => r.Value && entities.ContainsKey(r.Key.First) && entities.ContainsKey(r.Key.Second)).Select(r => r.Key))
            {
                var parent = entities[relation.First];
                var child = entities[relation.Second];
                if (!parent.LessAggregate.Contains(child))
                {
                    parent.LessAggregate.Add(child);
                    child.MoreAggregate.Add(parent);
                }
                for (int i = 0; i < valet.Values[relation.Second].Length; i++)
                {
                    if (valet.Values[relation.Second][i].Length == 0 || valet.Values[relation.First][i].Length == 0)
                    {
                        continue;
                    }
                    database.Relate(child.Idx, ElementIdx(database, child, valet.Values[relation.Second][i]), parent.Idx, ElementIdx(database, parent, valet.Values[relation.First][i]));
                }
            }
            foreach (var col in valetParams.ColsParams.Values.Where(c => !c.ColIgnore && c.ColType == ColTypeEnum.Cube))
            {
                if (replace)
                {
                    database.ClearCells(col.BoardName);
                }
                for (int i = 0; i < valet.Values[col.ColID].Length; i++)
                {
                    var value = Number(valet.Values[col.ColID][i]);
                    if (value != null)
                    {
                        database.AddCell(col.BoardName, value.Value, entities.Where(e => valet.Values[e.Key][i].Length > 0)
                            .SelectMany(e => new[] { e.Value.Idx, ElementIdx(database, e.Value, valet.Values[e.Key][i]) }).ToArray());
                    }
                }
            }
            return new ServerResponse();
        }

        /// <summary>
        /// Saves the columns and relations of the database's Valet session as a protocol file of the database; false
        /// when the database has no Valet session.
        /// </summary>
        public static bool ValetSaveProtocol(string dbName, string protocolName)
        {
            ValetClass valet;
            if (!_valets.TryGetValue(dbName, out valet))
            {
                return false;
            }
            var folder = Path.Combine(ValetFolder, dbName);
            Directory.CreateDirectory(folder);
            using (var stream = File.Create(Path.Combine(folder, protocolName + ".vlt")))
            {
                new BinaryFormatter().Serialize(stream, valet.Params);
            }
            return true;
        }

        private static ValetClass GetValet(string dbName)
        {
            ValetClass valet;
            if (!_valets.TryGetValue(dbName, out valet))
            {
                throw new InvalidOperationException(string.Format("No source was uploaded to the database '{0}'.", dbName));
            }
            return valet;
        }

        /// <summary>
        /// A value of the source as a number, read as detection reads it (in the invariant culture or the current one); null when it is none.
        /// </summary>
        private static double? Number(string value)
        {
            double number;
            return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number)
                || double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out number) ? number : (double?)null;
        }

        private static int ElementIdx(ServerDatabase database, Entity entity, string code)
        {
            return database.GetElements(entity.Idx).First(e => e.Code == code).Idx;
        }
    }
}
