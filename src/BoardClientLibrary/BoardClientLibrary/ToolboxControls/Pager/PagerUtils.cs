/*
 * Maintains pager selections per database in a serializable hashtable keyed by database name.
 * Selections are added either from a configured initial element or from a pager action, and the
 * action counts as a click only for the pager that raised it. Other helpers fill empty no-all
 * pages from the server's pager element, reset a master selection when an entity is linked to one
 * of its entities by aggregation, and decide whether a tuner may react to a change made by another
 * tuner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardSharedStructures;
using BoardUtilities;
using BoardBaseClasses;

namespace BoardClientLibrary.ToolboxControls.Pager
{
    public class PagerUtils
    {
        public static void CheckAndInitializeInitialSelectedElement(GenericSerializableHashtable <string, List<UserSelection>> pages, string databaseName, int entityIdx, int initialSelectedElement)
        {
            // Zero means there is no initial element, so nothing is written.
            if (initialSelectedElement != 0)
            {
                var initialSelection = UserSelection.Create(entityIdx, UserSelectionMode.Sel, PagerActionEnum.UseSelection, new List<int>() { initialSelectedElement });
                // A missing key and a stored null list are both replaced by an empty list before
                // the list is used.
                if (!pages.ContainsKey(databaseName))
                {
                    pages.Add(databaseName, new List<UserSelection>());
                }

                if (pages[databaseName] == null)
                {
                    pages[databaseName] = new List<UserSelection>();
                }

                // Removing any earlier selection for this entity means the entity ends up with
                // exactly one entry in the list, the initial one.
                pages[databaseName].RemoveAll(p => p.EntityIdx == entityIdx);
                pages[databaseName].Add(initialSelection);
            }
        }

        public static void ResetMasterIfIsInSameTree(DataDictionary dd, int entityIdx, MasterSelection masterSelection, Action resetMasterAction)
        {
            var tree = dd.GetEntity(entityIdx).Tree;
            // A tree value of 0 counts as no tree, and then no reset happens.
            if (tree != 0)
            {
                foreach (var masterEntity in masterSelection.EntitiesByPage)
                {
                    // The entity counts as related when it is in the less- or more-aggregate list
                    // of any master entity on the page. The break keeps the reset to a single call
                    // even when several masters match.
                    if (dd.Entities[masterEntity.EntityIdx].LessAggregate.Contains(dd.GetEntity(entityIdx))
                        || dd.Entities[masterEntity.EntityIdx].MoreAggregate.Contains(dd.GetEntity(entityIdx)))
                    {
                        resetMasterAction();
                        break;
                    }
                }
            }
        }

        public static void SetNewPager(GenericSerializableHashtable<string, List<UserSelection>> pages, string databaseName, PagerActionEnum action, int entityIdx, Guid currentPagerId, Guid selectedPagerId, bool noAll, DynabarPeriodOptionsEnum periodOption, List<int> selectedElementsIdx, int tunedElementIdx)
        {
            var clicked = PagerActionEnum.None; //global pager app. not click, apply old settings
            // Only the pager whose id matches the selected one records the action as Clicked;
            // every other pager stores None and applies its earlier settings.
            if (currentPagerId == selectedPagerId)
            {
                clicked = action;
            }

            var updatedSelection = GetUpdatedUserSelection(clicked, entityIdx, noAll, periodOption, selectedElementsIdx, tunedElementIdx);
            if (!pages.ContainsKey(databaseName))
            {
                pages.Add(databaseName, new List<UserSelection>());
            }
            // Earlier selections for the same entity are not removed; the new one is appended
            // after them.
            pages[databaseName].Add(updatedSelection);
        }

        //Returns a userSelection based on the parameters.
        private static UserSelection GetUpdatedUserSelection(PagerActionEnum action, int entityIdx, bool noAll, DynabarPeriodOptionsEnum periodOption, List<int> selectedElementsIdx, int tunedElementIdx)
        {
            var updatedPagerSelection = new UserSelection(entityIdx, UserSelectionMode.Sel) { Clicked = action };
            // Explicit element indices take priority. The tuned element is used only when that
            // list is null or empty and the index is positive; with neither, the selection has no
            // elements.
            if (selectedElementsIdx != null && selectedElementsIdx.Count > 0)
            {
                updatedPagerSelection.ElementsList.AddRange(selectedElementsIdx.Select(elementIdx => new UserSelectionElement(elementIdx)));
            }
            //if we do not set the multiple selection, then we can simply add the integer value because this selection is Dynamic
            else if (tunedElementIdx > 0)
            {
                updatedPagerSelection.ElementsList.Add(new UserSelectionElement(tunedElementIdx));
            }

            updatedPagerSelection.PagerNoAll = noAll;
            updatedPagerSelection.PagerPeriod = periodOption;
            return updatedPagerSelection;
        }

        public static void InitializeNoAll(ClientFilters clientFilters, ServerFilters serverFilters, string databaseName)
        {
            if (serverFilters.Pages.ContainsKey(databaseName))
            {
                // Only client pages that have no elements and have PagerNoAll set are filled;
                // pages that already hold elements keep them.
                var pagesWithNoAll = clientFilters.GetPage(databaseName).Where(pg => pg.ElementsList.Count == 0 && pg.PagerNoAll);
                foreach (var pageWithNoAll in pagesWithNoAll)
                {
                    foreach (var pageToSet in serverFilters.Pages[databaseName])
                    {
                        // The first server page for the same entity decides the outcome: a
                        // PagerElementIdx of 0 adds nothing, and any other value is added as the
                        // only element. Later server pages for that entity are not checked.
                        if (pageToSet.EntityIdx == pageWithNoAll.EntityIdx)
                        {
                            if (pageToSet.PagerElementIdx == 0)
                            {
                                break;
                            }
                            pageWithNoAll.ElementsList.Add(new UserSelectionElement(pageToSet.PagerElementIdx));
                            break;
                        }
                    }
                }
            }
        }

        public static bool CanUseTuner(ITunerState tuner, ITunerState changedTuner)
        {
            // A tuner can always react to its own change.
            if (tuner.Equals(changedTuner))
            {
                return true;
            }

            // A change from a different tuner blocks this tuner when both select entities in the
            // same tree. A null changedTuner, or different trees, leaves it usable: trees 2 and 2
            // give false, while trees 2 and 5 give true.
            if (changedTuner != null && tuner.SelectedEntity.Tree == changedTuner.SelectedEntity.Tree)
            {
                return false;
            }

            return true;
        }
    }
}
