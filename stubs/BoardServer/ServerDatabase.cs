// Stand-in for the Board server's databases: the data set a caller of the Board server stand-in loads into it.
using System.Collections.Generic;
using System.Linq;
using BoardSharedStructures;

namespace BoardServerInterface
{
    /// <summary>
    /// A database of the server stand-in: its data dictionary, the members of its entities and the relations
    /// from each member to its parents in the more aggregate entities.
    /// </summary>
    public class ServerDatabase
    {
        private readonly Dictionary<int, List<Element>> _elements = new Dictionary<int, List<Element>>();
        private readonly Dictionary<(int, int), List<(int, int)>> _parents = new Dictionary<(int, int), List<(int, int)>>();
        private readonly Dictionary<string, List<(Dictionary<int, int>, double)>> _cells = new Dictionary<string, List<(Dictionary<int, int>, double)>>();

        public ServerDatabase(string name, DataDictionary dataDictionary)
        {
            Name = name;
            DataDictionary = dataDictionary;
        }

        public string Name { get; private set; }
        public DataDictionary DataDictionary { get; private set; }

        /// <summary>
        /// The row formatters saved in the database.
        /// </summary>
        public List<RowFormatter> RowFormatters { get; } = new List<RowFormatter>();

        public ServerDatabase AddElement(int entityIdx, int idx, string code, string description)
        {
            if (!_elements.ContainsKey(entityIdx))
            {
                _elements.Add(entityIdx, new List<Element>());
            }
            _elements[entityIdx].Add(new Element(idx, code, description));
            return this;
        }

        /// <summary>
        /// Makes a member the child of a member of a more aggregate entity.
        /// </summary>
        public ServerDatabase Relate(int entityIdx, int elementIdx, int parentEntityIdx, int parentElementIdx)
        {
            if (!_parents.ContainsKey((entityIdx, elementIdx)))
            {
                _parents.Add((entityIdx, elementIdx), new List<(int, int)>());
            }
            if (!_parents[(entityIdx, elementIdx)].Contains((parentEntityIdx, parentElementIdx)))
            {
                _parents[(entityIdx, elementIdx)].Add((parentEntityIdx, parentElementIdx));
            }
            return this;
        }

        /// <summary>
        /// Puts a value in a cell of a cube, at the members given as entity, member, entity, member...
        /// </summary>
        public ServerDatabase AddCell(string cubeName, double value, params int[] entityElementPairs)
        {
            if (!_cells.ContainsKey(cubeName))
            {
                _cells.Add(cubeName, new List<(Dictionary<int, int>, double)>());
            }
            var cell = new Dictionary<int, int>();
            for (var i = 0; i < entityElementPairs.Length; i += 2)
            {
                cell.Add(entityElementPairs[i], entityElementPairs[i + 1]);
            }
            _cells[cubeName].Add((cell, value));
            return this;
        }

        /// <summary>
        /// Empties a cube of its cells.
        /// </summary>
        public ServerDatabase ClearCells(string cubeName)
        {
            _cells.Remove(cubeName);
            return this;
        }

        /// <summary>
        /// The sum of the cells of a cube that lie under each of the members asked for (entity, member) and whose members
        /// are all left by the selections; null when no cell does.
        /// </summary>
        public double? Sum(string cubeName, IEnumerable<(int, int)> members, IEnumerable<UserSelection> selections)
        {
            List<(Dictionary<int, int>, double)> cells;
            if (!_cells.TryGetValue(cubeName, out cells))
            {
                return null;
            }
            var active = new Dictionary<int, HashSet<int>>();
            double? sum = null;
            foreach (var cell in cells)
            {
                var ancestors = new HashSet<(int, int)>(cell.Item1.SelectMany(c => Ancestors((c.Key, c.Value))));
                if (!members.All(ancestors.Contains))
                {
                    continue;
                }
                if (cell.Item1.Any(c => !(active.ContainsKey(c.Key) ? active[c.Key] : (active[c.Key] = GetActiveElements(c.Key, selections))).Contains(c.Value)))
                {
                    continue;
                }
                sum = (sum ?? 0) + cell.Item2;
            }
            return sum;
        }

        public List<Element> GetElements(int entityIdx)
        {
            List<Element> elements;
            return _elements.TryGetValue(entityIdx, out elements) ? elements : new List<Element>();
        }

        /// <summary>
        /// The members of an entity left by the selections (those with members) on the same entity or on its tree:
        /// a member stays when a member below it or itself lies under a selected member or is one.
        /// </summary>
        public HashSet<int> GetActiveElements(int entityIdx, IEnumerable<UserSelection> selections)
        {
            var entity = DataDictionary.GetEntity(entityIdx);
            var active = new HashSet<int>(GetElements(entityIdx).Select(e => e.Idx));

            foreach (var selection in selections.Where(s => s.ElementsList.Count > 0))
            {
                var selectionEntity = DataDictionary.GetEntity(selection.EntityIdx);
                if (selection.EntityIdx != entityIdx && (selectionEntity == null || entity == null || selectionEntity.Tree == 0 || selectionEntity.Tree != entity.Tree))
                {
                    continue;
                }

                var selected = new HashSet<(int, int)>(selection.ElementsList.Select(e => (selection.EntityIdx, e.ElementIdx)));
                var related = _elements.SelectMany(pair => pair.Value.Select(e => Ancestors((pair.Key, e.Idx))))
                                       .Where(ancestors => ancestors.Overlaps(selected))
                                       .SelectMany(ancestors => ancestors)
                                       .Where(a => a.Item1 == entityIdx)
                                       .Select(a => a.Item2);
                active.IntersectWith(related);
            }

            return active;
        }

        private HashSet<(int, int)> Ancestors((int, int) element)
        {
            var result = new HashSet<(int, int)> { element };
            var pending = new Stack<(int, int)>(result);
            while (pending.Count > 0)
            {
                List<(int, int)> parents;
                if (_parents.TryGetValue(pending.Pop(), out parents))
                {
                    foreach (var parent in parents.Where(result.Add))
                    {
                        pending.Push(parent);
                    }
                }
            }
            return result;
        }
    }
}
