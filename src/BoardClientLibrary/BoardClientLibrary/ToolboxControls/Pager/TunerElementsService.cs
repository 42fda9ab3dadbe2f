/*
 * Builds the element list a tuner shows for one entity, plus a set of element indexes, by running
 * two server selections based on the current screen filters. A factory builds the entity's element
 * list, one injected delegate filters that list locally, and the other runs a selection for a
 * database and returns server filters. The first selection adds the container's set tuners to
 * produce the index set. The second adds the given tuner filters and narrows the returned
 * elements.
 */
using BoardClientLibrary.ToolboxControls.Pager;
using BoardSharedStructures;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BoardClientLibrary.ToolboxControls.Pager
{
    public class TunerElementsService
    {
        private IEntityElementsListFactory _entityElementsLisFactory;
        /// <summary>
        /// Takes a database name and filters and returns the server's resolved selection; it is
        /// invoked twice per call.
        /// </summary>
        private Func<string, ClientFilters, SelectResponse> _selectionExecuter;
        private Func<BaseEntityElementsList, List<Element>> _elementsFilter;

        public TunerElementsService(IEntityElementsListFactory entityElementsLisFactory, Func<string, ClientFilters, SelectResponse> selectionExecuter, Func<BaseEntityElementsList, List<Element>> elementsFilter)
        {
            this._entityElementsLisFactory = entityElementsLisFactory;
            this._selectionExecuter = selectionExecuter;
            this._elementsFilter = elementsFilter;
        }

        public Tuple<List<Element>, HashSet<int>> GetTunerElements(ClientFilters currentScreenFilters, Entity selectedEntity, BoardUtilities.IATOContainer container, string dbName, BoardUtilities.ITunerState changedTuner, ClientFilters tunerFilters, BoardUtilities.SearchOption searchOption, string filterText = "", bool reapplyElements = false)
        {
            // Null text is treated as empty, so the ToLower call further down cannot throw.
            if (filterText == null)
            {
                filterText = string.Empty;
            }

            var selection = BoardUtilities.Cloner.Clone(currentScreenFilters);
            // For caching entities the first query starts from no filters at all; only non-caching
            // entities start from the screen filters.
            var cachingSelection = new ClientFilters();

            if (!selectedEntity.Caching)
            {
                cachingSelection = BoardUtilities.Cloner.Clone(currentScreenFilters);
            }

            //We merge all the tuners in one it is needed to made the cross between ATOs
            //The filter must be ordered by level, because when there are two ATOs can't exists the same level
            //but for example two customs time can exists and the first one must be overwritten by the last one
            if (container != null && container.IsActive)
            {
                // Tuners without a selected entity sort as level 0, so they merge first and any
                // higher-level tuner merged later can override them.
                foreach (var t in container.Tuners.OrderBy(tuner => tuner.SelectedEntity != null ? tuner.SelectedEntity.Level : 0))
                {
                    if (t.IsSet && PagerUtils.CanUseTuner(t, changedTuner))
                    {
                        var pgTuner = new UserSelection() { EntityIdx = t.SelectedEntityIdx };
                        pgTuner.ElementsList.Add(new UserSelectionElement(t.SelectedElement));
                        // Container tuners go only into the caching selection, never into the
                        // second query's selection.
                        ClientFilters.MergeFilters(cachingSelection, pgTuner, t.DataBaseName, false);
                    }
                }
            }

            if (tunerFilters != null)
            {
                // Tuner filters go only into the selection used by the second query.
                ClientFilters.MergeFilters(selection, BoardUtilities.Cloner.Clone(tunerFilters), dbName);
            }

            BaseEntityElementsList elementsListInfo = _entityElementsLisFactory.Create(selectedEntity, dbName, cachingSelection, null);
            elementsListInfo.Filter = filterText.ToLower();
            elementsListInfo.SearchOption = searchOption;
            var elements = _elementsFilter(elementsListInfo);

            var serverPageFilters = _selectionExecuter.Invoke(dbName, cachingSelection);
            HashSet<int> removedElements = new HashSet<int>();
            foreach (var page in serverPageFilters.ServerFilters.GetSelection(dbName))
            {
                if (page.EntityIdx == selectedEntity.Idx)
                {
                    // Only the first page for this entity is used; if it yields no active
                    // elements, the set ends up empty.
                    removedElements = new HashSet<int>((page.GetActiveElements(elementsListInfo.Elements) ?? new List<Element>()).Select(x => x.Idx));
                    break;
                }
            }

            if (reapplyElements)
            {
                // The locally filtered list is dropped, so the filter text and search option no
                // longer narrow the result.
                elements = elementsListInfo.Elements;
            }

            var serverFilters = _selectionExecuter.Invoke(dbName, selection);
            foreach (var page in serverFilters.ServerFilters.GetSelection(dbName))
            {
                if (page.EntityIdx == selectedEntity.Idx)
                {
                    // If no page matches this entity, the elements pass through unchanged.
                    elements = page.GetActiveElements(elements);
                    break;
                }
            }

            // Item1 holds the elements to show and Item2 the active indexes from the first query.
            return new Tuple<List<Element>, HashSet<int>>(elements, removedElements);
        }
    }
}
