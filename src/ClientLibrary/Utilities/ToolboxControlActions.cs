namespace BoardClientLibrary.Utilities
{
    using System.Collections.Generic;
    using System.Linq;
    using BoardSharedStructures;

    public static class ToolboxControlActions
    {
        /// <summary>
        /// Applies a selection to a ClientFilter object.
        /// </summary>
        /// <param name="databaseName">The database name for which the ClientFilter object should be updated.</param>
        /// <param name="newUserSel">The new selection that should be applied.</param>
        /// <param name="clearAllLessAggregateEntities">Indicates if all lower level tree selections should be removed.</param>
        /// <param name="currentDataDictionary">The dictionary of the database for which the ClientFilter should be updated.</param>
        /// <param name="filters">The <see cref="ClientFilters"/> object that should be updated.</param>
        /// <returns>A SortedDictionary that contains the entities which were affected. The key is the entity idx and the value is a list of element idx.</returns>
        public static SortedDictionary<int, List<int>> ApplySelection(string databaseName, UserSelection newUserSel, bool clearAllLessAggregateEntities, DataDictionary currentDataDictionary, ClientFilters filters)
        {
            // Works on a clone, so the stored filter list is left untouched until the final
            // assignment. A null clone starts from an empty list.
            var endSelection = BoardUtilities.Cloner.Clone(filters.Selections[databaseName]) ?? new List<UserSelection>();
            
            // With clearAllLessAggregateEntities set, every selection on a less aggregate entity
            // of the new entity is dropped. Otherwise only the existing selection for the same
            // entity is replaced.
            if (clearAllLessAggregateEntities)
            {
                var lessAggregates = currentDataDictionary.GetEntity(newUserSel.EntityIdx).GetLessAggregateIdxs();
                endSelection.RemoveAll(x => lessAggregates.Contains(x.EntityIdx));
            }
            else
            {
                // Only the first match is removed. A second selection on the same entity would
                // stay in the list.
                var existingSelection = endSelection.FirstOrDefault(s => s.EntityIdx == newUserSel.EntityIdx);
                if (existingSelection != null)
                {
                    endSelection.Remove(existingSelection);
                }
            }

            // This runs before the new selection is added, so the same-tree cleanup can never
            // remove the selection being applied.
            ClientFilters.RemoveDynamicSelectionOnSameTree(endSelection, newUserSel.EntityIdx, currentDataDictionary);
            // The stored selection is a clone, so later edits to newUserSel do not reach the
            // filter.
            endSelection.Add(BoardUtilities.Cloner.Clone(newUserSel));
            filters.Selections[databaseName] = endSelection;
            
            // Only the newly applied entity is reported, with its elements in ElementsList order.
            // Entities removed above are not included.
            return new SortedDictionary<int, List<int>> { { newUserSel.EntityIdx, new List<int>(newUserSel.ElementsList.Select(el => el.ElementIdx)) } };
        }

        /// <summary>
        /// Reapplies the given original selection to the selection control.
        /// </summary>
        /// <param name="dbName">The name of the database for the selection.</param>
        /// <param name="currentDataDictionary">The dictionary of the database.</param>
        /// <param name="clientFilters">The <see cref="ClientFilters"/> object for which the selections should be reset.</param>
        /// <param name="originalSelection">The selections that should be resetted.</param>
        /// <param name="selectionControls">The selection controls for which the selection should be reset.</param>
        /// <param name="resettedEntIdx">The entity idx for which the selection should be reset.</param>
        public static void ResetSelection(string dbName, 
            DataDictionary currentDataDictionary, 
            ClientFilters clientFilters, 
            ClientFilters originalSelection, 
            IEnumerable<SortedDictionary<int, List<int>>> selectionControls, 
            IEnumerable<int> resettedEntIdx)
        {
            // Any current selections for dbName are discarded before the original ones are copied
            // in. Each copy is an XamlClone, so no UserSelection instance is shared between the
            // two filters.
            clientFilters.Selections[dbName] = new List<UserSelection>();

            if (originalSelection != null && originalSelection.Selections[dbName] != null)
            {
                foreach (var firstDbSelection in originalSelection.Selections[dbName])
                {
                    clientFilters.Selections[dbName].Add(BoardUtilities.Cloner.XamlClone(firstDbSelection));
                }
            }

            if (clientFilters.Selections.ContainsKey(dbName) == false || clientFilters.Selections[dbName] == null)
            {
                clientFilters.Selections[dbName] = new List<UserSelection>();
            }
            
            // Reset the selection control for the given entIdx
            if (selectionControls == null || resettedEntIdx == null)
            {
                return;
            }

            // The caller's selection control dictionaries are changed in place. Whatever entries
            // remain are then appended to the filter as selections.
            foreach (var selectionControl in selectionControls)
            {
                var idxsToBeRemoved = new List<int>();
                
                foreach (var idx in selectionControl.Keys)
                {
                    foreach (var drilledDownEntIdx in resettedEntIdx)
                    {
                        var selectionControlTree = currentDataDictionary.GetEntity(drilledDownEntIdx).Tree;
                        var selectionControlLevel = currentDataDictionary.GetEntity(drilledDownEntIdx).Level;

                        // Entities on tree 0 only drop their own exact entry. On any other tree,
                        // an entry is also dropped when its entity shares the tree and has a lower
                        // Level than the reset entity.
                        if (selectionControlTree == 0)
                        {
                            // for entities with tree == 0, only delete the full selecions so far
                            if (idx == drilledDownEntIdx)
                            {
                                idxsToBeRemoved.Add(idx);
                            }
                        }
                        else
                        {
                            if ((currentDataDictionary.Entities[idx].Tree == selectionControlTree && currentDataDictionary.Entities[idx].Level < selectionControlLevel) || drilledDownEntIdx == idx)
                            {
                                idxsToBeRemoved.Add(idx);
                            }
                        }
                    }
                }

                // Keys are collected first and removed afterwards, because removing from a
                // SortedDictionary while enumerating its Keys throws InvalidOperationException.
                foreach (var idx in idxsToBeRemoved)
                {
                    selectionControl.Remove(idx);
                }

                foreach (var idx in selectionControl.Keys)
                {
                    {
                        // Entity idx 0 is never turned into a selection.
                        if (idx != 0)
                        {
                            var controlSelection = new UserSelection(idx);
                            // A null element list still adds a selection for the entity, just with
                            // no elements.
                            if (selectionControl[idx] != null)
                            {
                                foreach (int elementIdx in selectionControl[idx])
                                {
                                    controlSelection.ElementsList.Add(new UserSelectionElement(elementIdx));
                                }
                            }

                            clientFilters.Selections[dbName].Add(controlSelection);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the selections from the current layout and puts them in the given dictionary.
        /// </summary>
        /// <param name="response">The <see cref="LayoutResponse"/> of the current layout.</param>
        /// <param name="coreLayout">The <see cref="CoreLayout"/> of the current layout.</param>
        /// <param name="selectionList">The selections that should be added to the dictionary.</param>
        /// <param name="rowAttribute">The row attribute of the table.</param>
        /// <param name="colAttribute">The column attribute of the table.</param>
        public static void FillSelection(LayoutResponse response,
            CoreLayout coreLayout, 
            SortedDictionary<int, List<int>> selectionList, 
            SpreadRowAttribute rowAttribute,
            SpreadColAttribute colAttribute)
        {
            var rows = LayoutUtilities.CreateListDrillDownFrom(coreLayout, response, rowAttribute, false);
            var columns = LayoutUtilities.CreateListDrillDownFromColumn(coreLayout, response, colAttribute);

            // Merges the current element of every row and column drill-down entry into
            // selectionList. Existing entries are kept and duplicates are skipped, so (5,12),
            // (5,12) and (7,3) give {5: [12], 7: [3]}.
            foreach (var layoutEntityByPage in rows.Concat(columns))
            {
                if (!selectionList.ContainsKey(layoutEntityByPage.EntityIdx))
                {
                    selectionList.Add(layoutEntityByPage.EntityIdx, new List<int>());
                }

                if (!selectionList[layoutEntityByPage.EntityIdx].Contains(layoutEntityByPage.CurrentElementIdx))
                {
                    selectionList[layoutEntityByPage.EntityIdx].Add(layoutEntityByPage.CurrentElementIdx);
                }
            }
        }

        /// <summary>
        /// Gets the selections from the current layout and puts them in the given dictionary.
        /// </summary>
        /// <param name="response">The <see cref="LayoutResponse"/> of the current layout.</param>
        /// <param name="coreLayout">The <see cref="CoreLayout"/> of the current layout.</param>
        /// <param name="selectionList">The selections that should be added to the dictionary.</param>
        /// <param name="rowAttribute">The row attribute of the table.</param>
        public static void FillSelection(LayoutResponse response,
            CoreLayout coreLayout, 
            SortedDictionary<int, List<int>> selectionList, 
            SpreadRowAttribute rowAttribute)
        {
            var singelRows = LayoutUtilities.CreateListDrillDownFrom(coreLayout, response, rowAttribute, false);

            // Same merge as the overload above, but over the row drill-down entries only.
            foreach (var layoutEntityByPage in singelRows)
            {
                if (!selectionList.ContainsKey(layoutEntityByPage.EntityIdx))
                {
                    selectionList.Add(layoutEntityByPage.EntityIdx, new List<int>());
                }

                if (!selectionList[layoutEntityByPage.EntityIdx].Contains(layoutEntityByPage.CurrentElementIdx))
                {
                    selectionList[layoutEntityByPage.EntityIdx].Add(layoutEntityByPage.CurrentElementIdx);
                }
            }
        }
    }
}
