// Stand-in for the Board server's client interface (BoardServerInterface.BoardServerInterface): answers from the
// databases its caller loads into it (ServerDatabase), filtered by the request. It never assigns a licence.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BoardServerInterface.ServerActions;
using BoardSharedStructures;

namespace BoardServerInterface
{
    public static partial class BoardServerInterface
    {
        private static readonly Dictionary<string, ServerDatabase> _databases = new Dictionary<string, ServerDatabase>();

        /// <summary>
        /// The folder that holds the server's files: the BLOB of a cube cell is the file BLOBs\database\cube\key.
        /// </summary>
        public static string Folder { get; set; } = Path.Combine(Path.GetTempPath(), "BoardServer");

        /// <summary>
        /// Loads a database into the server, in place of one with the same name.
        /// </summary>
        public static void Load(ServerDatabase database)
        {
            lock (_databases)
            {
                _databases[database.Name] = database;
            }
        }

        /// <summary>
        /// The data dictionary of a database, or null when the server has no such database.
        /// </summary>
        public static DataDictionary GetDataDictionary(string dbName)
        {
            lock (_databases)
            {
                ServerDatabase database;
                return _databases.TryGetValue(dbName, out database) ? database.DataDictionary : null;
            }
        }

        /// <summary>
        /// Resolves the selects and pagers of a database: the active members of each entity and the member each pager shows
        /// (its own if still active, else the first active one for a pager without "All", else 0).
        /// </summary>
        public static SelectResponse ExecuteSelection(ClientFilters clientFilters, string dbName, object options)
        {
            var database = GetDatabase(dbName);
            var filters = Filters(clientFilters, dbName);
            var serverFilters = new ServerFilters();

            serverFilters.Selections[dbName] = database.DataDictionary.Entities.Keys
                .Select(idx => new FilterParams { EntityIdx = idx, ActiveElements = database.GetActiveElements(idx, filters) })
                .ToList();

            serverFilters.Pages[dbName] = clientFilters.GetPage(dbName).Select(page =>
                {
                    var active = database.GetActiveElements(page.EntityIdx, filters);
                    var shown = page.ElementsList.Select(e => e.ElementIdx).FirstOrDefault(active.Contains);
                    if (shown == 0 && page.PagerNoAll)
                    {
                        shown = database.GetElements(page.EntityIdx).Select(e => e.Idx).FirstOrDefault(active.Contains);
                    }
                    return new FilterParams { EntityIdx = page.EntityIdx, ActiveElements = active, PagerElementIdx = shown };
                }).ToList();

            var counted = new ClientFilters();
            counted.UpdateFilters(clientFilters);
            counted.ActiveCountSelection[dbName] = new BoardUtilities.GenericSerializableHashtable<int, int>();
            foreach (var filter in serverFilters.Selections[dbName])
            {
                counted.ActiveCountSelection[dbName][filter.EntityIdx] = filter.ActiveElements.Count;
            }

            return new SelectResponse { ServerFilters = serverFilters, ClientFilters = counted };
        }

        /// <summary>
        /// Runs a layout as a spread: two heading rows (block headings, then the members by column), a row for each combination
        /// of the active members by row (a member under the member of an entity of the axis that aggregates it) and, with
        /// DownTotal, a row of totals; a label column for each entity by row, then for each visible cube block a column for
        /// each combination of the members by column and, with RowTotal, a total column. Each value is the sum of the block's
        /// cube cells under the row's and column's members, the layout's pages and the filters, the layout's selects and the
        /// block's own; a cell of a block without data entry is locked.
        /// </summary>
        public static LayoutResponse ExecuteLayoutToSpread(CoreLayout layout, Guid controlGuid, string dbName, ClientFilters clientFilters,
            ActionSource actionSource, string client, object options, Guid screenGuid)
        {
            var database = GetDatabase(dbName);
            var pages = layout.EntitiesByPage.Select(p => (p.EntityIdx, p.CurrentElementIdx)).ToList();
            var filters = Filters(clientFilters ?? new ClientFilters(), dbName)
                .Concat(pages.Select(p => UserSelection.Create(p.Item1, UserSelectionMode.Include, PagerActionEnum.None, new List<int> { p.Item2 })))
                .Concat(layout.References).ToList();
            var rows = Combinations(database, layout.ByRowIdx, filters);
            var colMembers = Combinations(database, layout.ByColIdx, filters);
            var rowAttributes = new List<SpreadRowAttribute> { new SpreadRowAttribute(), new SpreadRowAttribute() };
            rowAttributes.AddRange(rows.Select(r => new SpreadRowAttribute { ElementsIdx = r, LTVGtype = LTVGenum.CLCntElem }));
            if (layout.DownTotal)
            {
                rowAttributes.Add(new SpreadRowAttribute { ElementsIdx = layout.ByRowIdx.Select(e => 0).ToList(), LTVGtype = LTVGenum.T });
            }

            var cols = layout.ByRowIdx.Select(e => new SpreadColAttribute { LTVGtype = LTVGenum.L }).ToList();
            foreach (var block in layout.Blocks.Values.OfType<InfocubeBlock>().Where(b => !b.Hidden))
            {
                cols.AddRange(colMembers.Select(c => new SpreadColAttribute { LTVGtype = LTVGenum.V, BlockID = block.ID, ElementsIdx = c }));
                if (block.RowTotal && layout.ByColIdx.Count > 0)
                {
                    cols.Add(new SpreadColAttribute { LTVGtype = LTVGenum.G, BlockID = block.ID, ElementsIdx = layout.ByColIdx.Select(e => 0).ToList() });
                }
            }

            var values = new object[rowAttributes.Count, cols.Count];
            var cellsInfo = new List<CellInfo>();
            for (var c = 0; c < cols.Count; c++)
            {
                cols[c].ColInValues = c;
                var block = cols[c].BlockID == Guid.Empty ? null : (InfocubeBlock)layout.Blocks[cols[c].BlockID];
                values[0, c] = block == null ? database.DataDictionary.GetEntity(layout.ByRowIdx[c]).Description : block.Heading ?? block.Label;
                values[1, c] = block == null ? null : cols[c].LTVGtype == LTVGenum.G ? "Total" : Describe(dbName, layout.ByColIdx, cols[c].ElementsIdx);
                for (var r = 2; r < rowAttributes.Count; r++)
                {
                    var rowMembers = rowAttributes[r].ElementsIdx;
                    if (block == null)
                    {
                        values[r, c] = rowMembers[c] == 0 ? "Total" : GetElementByIdx(dbName, layout.ByRowIdx[c], rowMembers[c]).Description;
                        continue;
                    }
                    var members = Members(layout.ByRowIdx, rowMembers).Concat(Members(layout.ByColIdx, cols[c].ElementsIdx)).Concat(pages);
                    values[r, c] = database.Sum(block.CubeName, members, filters.Concat(block.ReferTo.Where(s => s.EntityIdx != -1)));
                    cellsInfo.Add(new CellInfo { Row = r, Column = c, IsLocked = !block.AllowChanges });
                }
            }

            return new LayoutResponse { Values = values, SpreadColAttributes = cols.ToArray(), SpreadRowAttributes = rowAttributes.ToArray(), CellsInfo = cellsInfo };
        }

        /// <summary>
        /// Runs a layout as a pivot table: the spread of the layout as the caller sets it (the caller turns its totals off).
        /// </summary>
        public static LayoutResponse ExecuteLayoutToPivotTable(CoreLayout layout, string dbName, ClientFilters clientFilters,
            ActionSource actionSource, string client, object options, Guid screenGuid)
        {
            return ExecuteLayoutToSpread(layout, Guid.Empty, dbName, clientFilters, actionSource, client, options, screenGuid);
        }

        private static List<List<int>> Combinations(ServerDatabase database, List<int> entities, List<UserSelection> filters)
        {
            var result = new List<List<int>> { new List<int>() };
            foreach (var entityIdx in entities)
            {
                result = result.SelectMany(r =>
                    {
                        var active = database.GetActiveElements(entityIdx, filters.Concat(r.Select((m, i) =>
                            UserSelection.Create(entities[i], UserSelectionMode.Include, PagerActionEnum.None, new List<int> { m }))));
                        return database.GetElements(entityIdx).Where(e => active.Contains(e.Idx)).Select(e => r.Concat(new[] { e.Idx }).ToList());
                    }).ToList();
            }
            return result;
        }

        private static IEnumerable<(int, int)> Members(List<int> entities, List<int> elements)
        {
            return entities.Select((e, i) => (e, elements[i])).Where(m => m.Item2 != 0);
        }

        private static string Describe(string dbName, List<int> entities, List<int> elements)
        {
            return string.Join(" ", entities.Select((e, i) => GetElementByIdx(dbName, e, elements[i]).Description));
        }

        /// <summary>
        /// The members of an entity left by the request's filters, matching its text, from its start, at most its maximum.
        /// </summary>
        public static RetrieveElementsResponse RetrieveElements(string dbName, RetrieveElementsParams parameters, DataDictionary dataDictionary)
        {
            var database = GetDatabase(dbName);
            IEnumerable<Element> elements = database.GetElements(parameters.EntityIdx);

            if (parameters.ClientFilters != null)
            {
                var active = database.GetActiveElements(parameters.EntityIdx, Filters(parameters.ClientFilters, dbName));
                elements = elements.Where(e => active.Contains(e.Idx));
            }

            if (!string.IsNullOrEmpty(parameters.Filter))
            {
                elements = elements.Where(e => Contains(e.Code, parameters.Filter) || Contains(e.Description, parameters.Filter));
            }

            elements = elements.Skip(parameters.Start);
            if (parameters.Max > 0)
            {
                elements = elements.Take(parameters.Max);
            }

            return new RetrieveElementsResponse { Elements = elements.ToList() };
        }

        /// <summary>
        /// True when a member of the entity other than elementIdx has that code.
        /// </summary>
        public static bool CodeExists(string dbName, int entityIdx, int elementIdx, string code)
        {
            return GetDatabase(dbName).GetElements(entityIdx).Any(e => e.Idx != elementIdx && e.Code == code);
        }

        /// <summary>
        /// The file held in a cell of a BLOB cube.
        /// </summary>
        public static MemoryStream GetBLOBFile(string dbName, BLOBType blob)
        {
            GetDatabase(dbName);
            return new MemoryStream(File.ReadAllBytes(Path.Combine(Folder, "BLOBs", dbName, blob.CubeName, blob.Key)));
        }

        internal static RowFormatter EntityRowsFormatLoad(string dbName, int entityIdx, string name)
        {
            RowFormatter formatter = GetDatabase(dbName).RowFormatters.FirstOrDefault(f => f.EntityIdx == entityIdx && f.Name == name);
            if (formatter == null)
            {
                throw new InvalidOperationException(string.Format("The row formatter '{0}' does not exist.", name));
            }
            return formatter;
        }

        internal static Element GetElementByIdx(string dbName, int entityIdx, int elementIdx)
        {
            return GetDatabase(dbName).GetElements(entityIdx).FirstOrDefault(e => e.Idx == elementIdx);
        }

        private static ServerDatabase GetDatabase(string dbName)
        {
            lock (_databases)
            {
                ServerDatabase database;
                if (dbName == null || !_databases.TryGetValue(dbName, out database))
                {
                    throw new InvalidOperationException(string.Format("The database '{0}' does not exist.", dbName));
                }
                return database;
            }
        }

        private static List<UserSelection> Filters(ClientFilters clientFilters, string dbName)
        {
            return clientFilters.GetSelection(dbName).Concat(clientFilters.GetPage(dbName)).ToList();
        }

        private static bool Contains(string text, string filter)
        {
            return text != null && text.IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
