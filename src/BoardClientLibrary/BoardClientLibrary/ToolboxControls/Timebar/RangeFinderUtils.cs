/*
 * Turns the time selections held in client and server filters into a start and end date for a time
 * bar. Per-period behaviour comes from the EntityProperties table, keyed by entity index. It turns
 * a date into a lookup key plus the next date, and turns element codes into start and end dates.
 * GetTemporalSelection fetches server filters when needed, expands dynamic selections into their
 * active elements, and picks the selection on the lowest-level entity. It then hands off to one of
 * three range builders: plain selections, custom time entities read from entity 7 or 1, and fiscal
 * year or bimonth entities read from entity 1. A step without the data it needs returns null
 * instead of a partial range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardSharedStructures;
using BoardSharedStructures.DBManagement;

namespace BoardClientLibrary.ToolboxControls.Timebar
{
    public static class RangeFinderUtils
    {
        /// <summary>
        /// Shared instances keyed by entity index: 7 day, 8 week, 1 month, 3 quarter, 6 year. An
        /// index missing from this table makes GetElements throw KeyNotFoundException and makes
        /// GetTimeRange return null.
        /// </summary>
        public static readonly Dictionary<int, ITimeBarEntityProperties> EntityProperties = new Dictionary<int, ITimeBarEntityProperties>
        {
            {7, new DayProperties()},
            {8, new WeekProperties()},
            {1, new MonthProperties()},
            {3, new QuarterProperties()},
            {6, new YearProperties()}
        };

        /// <summary>
        /// Uses the same keys as EntityProperties. Month (1) and year (6) are always enabled, while
        /// day, week and quarter follow the flags of the given time range; a new dictionary is
        /// built on each call.
        /// </summary>
        public static Dictionary<int, bool> GetEnabledEntities(DBManager_TimeProperties timeRange)
        {
            var enabledEntities = new Dictionary<int, bool>
            {
                {7, timeRange.ActiveDay},
                {8, timeRange.ActiveWeek},
                {1, true},
                {3, timeRange.ActiveQuarter},
                {6, true}
            };

            return enabledEntities;
        }

        public static List<Element> GetElements(DateTime dateFrom, DateTime dateTo, int entityIdx, Dictionary<string, Element> dict)
        {
            DateTime startProbeDate = dateFrom;
            var selectedElements = new List<Element>();
            // An empty dictionary returns an empty list without reading EntityProperties.
            if (dict.Count != 0)
            {
                // The do-while always makes at least one lookup, even when dateFrom is not before
                // dateTo, so an empty or reversed range can still return one element.
                do
                {
                    // Each step gives the key for the current probe date and the date to probe
                    // next, so the walk moves forward one period at a time at the entity's
                    // granularity.
                    var lookupAndNextKey = EntityProperties[entityIdx].GetKeyForLookupInDictionaryAndNextDate(startProbeDate);
                    if (!dict.ContainsKey(lookupAndNextKey.Key))
                    {
                        // The walk stops at the first period that has no element instead of
                        // skipping it, so a gap ends the result early.
                        break;
                    }

                    selectedElements.Add(dict[lookupAndNextKey.Key]);
                    startProbeDate = lookupAndNextKey.Value;
                } while (startProbeDate.Date < dateTo);
            }

            return selectedElements;
        }

        public static Tuple<DateTime, DateTime> GetTemporalSelection(ClientFilters clientFilters, ServerFilters serverFilters, string database, DataDictionary dataDictionary, IEntityElementsListFactory entityElementsListFactory, Func<SelectResponse> selectionGetter)
        {
            if (clientFilters == null)
            {
                return null;
            }

            // Server filters are fetched through the callback only when the caller passes none. A
            // null response leaves them null, and the later checks return null wherever they are
            // required.
            if (serverFilters == null)
            {
                SelectResponse selectionFromServer = selectionGetter();
                if (selectionFromServer != null)
                {
                    serverFilters = selectionFromServer.ServerFilters;
                }
            }

            List<UserSelection> temporalSelections = clientFilters.GetTemporalUserSelections(database);
            // The elements go into a new list, so the dynamic expansions appended below do not
            // change the list held by the client filters.
            var userSelectionWithElements = new List<UserSelection>(temporalSelections.Where(s => s.HasElements));
            IEnumerable<DynamicUserSelection> dynamicUserSelections = temporalSelections.OfType<DynamicUserSelection>();
            if (serverFilters == null && dynamicUserSelections.Any())
            {
                // the members of a dynamic selection are known only from the server's filters
                return null;
            }

            // Dynamic selections become ordinary selections that list their currently active
            // elements. The check above ensures serverFilters is not null here whenever any
            // dynamic selection exists.
            MergeDynamicTemporalSelections(userSelectionWithElements, clientFilters, dynamicUserSelections, database, dataDictionary, serverFilters, entityElementsListFactory);

            // This count is zero only when no temporal selection has elements and no dynamic
            // selection exists.
            if (userSelectionWithElements.Count == 0)
            {
                return null;
            }

            UserSelection temporalSelectionToUse = GetUserSelectionToUse(userSelectionWithElements, dataDictionary);
            if (temporalSelectionToUse == null)
            {
                return null;
            }

            var entityIdx = temporalSelectionToUse.EntityIdx;
            if (serverFilters == null && (IsCustomTimeEntity(entityIdx) || IsFiscalYearOrBimonth(entityIdx)))
            {
                // their range is read from the server's filters
                return null;
            }

            if (IsCustomTimeEntity(entityIdx))
            {
                return GetTimeRangeForCustomTimeEntity(database, serverFilters, dataDictionary, entityElementsListFactory);
            }

            if (IsFiscalYearOrBimonth(entityIdx))
            {
                return GetTimeRangeForFiscalYearOrBimonthEntity(database, serverFilters, dataDictionary, entityElementsListFactory);
            }

            return GetTimeRange(temporalSelectionToUse, entityIdx, database, dataDictionary, entityElementsListFactory);
        }

        /// <summary>
        /// For each dynamic selection, the active elements of its entity are filtered by the
        /// server's selection filter for that entity. They are then copied into a plain
        /// UserSelection that keeps the mode, PagerNoAll, Clicked and PagerPeriod values.
        /// </summary>
        private static void MergeDynamicTemporalSelections(ICollection<UserSelection> temporalSelections, ClientFilters filters, IEnumerable<DynamicUserSelection> dynamicUserSelections, string database, DataDictionary dataDictionary, ServerFilters serverFilters, IEntityElementsListFactory entityElementsListFactory)
        {
            foreach (DynamicUserSelection dynamicSelection in dynamicUserSelections)
            {
                var dynamicSelectionEntity = (Entity)dataDictionary.GetEntityFromIdx(dynamicSelection.EntityIdx);
                List<Element> activeElements = entityElementsListFactory.Create(dynamicSelectionEntity, database, filters, dataDictionary).GetActiveElements(serverFilters.GetSelectionFilter(database, dynamicSelection.EntityIdx)).ToList();
                temporalSelections.Add(new UserSelection
                {
                    ElementsList = activeElements.Select(element => new UserSelectionElement { ElementIdx = element.Idx }).ToList(),
                    EntityIdx = dynamicSelectionEntity.Idx,
                    Mode = dynamicSelection.Mode,
                    PagerNoAll = dynamicSelection.PagerNoAll,
                    Clicked = dynamicSelection.Clicked,
                    PagerPeriod = dynamicSelection.PagerPeriod
                });
            }
        }

        /// <summary>
        /// Passes through the result of BoardClientUtils.IsCustomTimeEntity unchanged.
        /// </summary>
        private static bool IsCustomTimeEntity(int entityIdx)
        {
            if (BoardClientUtils.IsCustomTimeEntity(entityIdx))
            {
                return true;
            }

            return false;
        }

        private static bool IsFiscalYearOrBimonth(int entityIdx)
        {
            if (BoardClientUtils.IsFiscalYearOrBimonth(entityIdx))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Chooses the selection whose entity has the lowest Level, and the strict comparison keeps
        /// the first one on a tie, so levels 3, 1, 1 pick the second selection. It returns null
        /// only when the input is empty or every level equals short.MaxValue.
        /// </summary>
        private static UserSelection GetUserSelectionToUse(IEnumerable<UserSelection> temporalSelections, DataDictionary dataDictionary)
        {
            short entityLevel = short.MaxValue;
            UserSelection userSelectionToUse = null;
            foreach (UserSelection userSelection in temporalSelections)
            {
                short entityLevelToTest = dataDictionary.GetEntityFromIdx(userSelection.EntityIdx).Level;
                if (entityLevelToTest < entityLevel)
                {
                    entityLevel = entityLevelToTest;
                    userSelectionToUse = userSelection;
                }
            }

            return userSelectionToUse;
        }

        private static Tuple<DateTime, DateTime> GetTimeRange(UserSelection temporalSelectionToUse, int entityIdx, string database, DataDictionary dataDictionary, IEntityElementsListFactory entityElementsListFactory)
        {
            // Only the smallest and largest element indices count: their codes become the two ends
            // of the range, whatever indices lie between them.
            var sortedItems = temporalSelectionToUse.ElementsList.OrderBy(it => it.ElementIdx).ToList();
            if (sortedItems.Count == 0)
            {
                return null;
            }

            var elementEntity = (Entity)dataDictionary.GetEntityFromIdx(entityIdx);
            // The codes are looked up in the entity's full element list, built with no filters.
            // First and Last throw InvalidOperationException if an index is missing from it.
            List<Element> sortedElements = entityElementsListFactory.Create(elementEntity, database, null, dataDictionary).Elements;

            var startDateCode = sortedElements.First(el => el.Idx == sortedItems[0].ElementIdx).Code;
            var endDateCode = sortedElements.Last(el => el.Idx == sortedItems[sortedItems.Count - 1].ElementIdx).Code;

            return GetTimeRange(entityIdx, startDateCode, endDateCode);
        }

        private static Tuple<DateTime, DateTime> GetTimeRange(int entityIdx, string startDateCode, string endDateCode)
        {
            // An entity with no properties entry, meaning any index other than 7, 8, 1, 3 or 6,
            // yields no range.
            if (!EntityProperties.ContainsKey(entityIdx))
            {
                return null;
            }

            return EntityProperties[entityIdx].GetStartEndDateTimeFromCodes(startDateCode, endDateCode);
        }

        private static Tuple<DateTime, DateTime> GetTimeRangeForCustomTimeEntity(string database, ServerFilters serverFilters, DataDictionary dataDictionary, IEntityElementsListFactory entityElementsListFactory)
        {
            // Entity 7 is used when enabled, otherwise entity 1. The chosen index also picks the
            // server filter and the EntityProperties entry, so all three refer to the same entity.
            var timeEntityIdx = 7;
            var customTimeEntity = (Entity)dataDictionary.GetEntityFromIdx(timeEntityIdx);

            if (customTimeEntity.Enabled == false)
            {
                timeEntityIdx = 1;
                customTimeEntity = (Entity)dataDictionary.GetEntityFromIdx(timeEntityIdx);
            }

            // Takes the active elements under the server's filter for the chosen entity, sorted by
            // index, so the first and last give the codes with the lowest and highest index.
            List<Element> sortedElements = entityElementsListFactory.Create(customTimeEntity,
                                                                            database,
                                                                            null,
                                                                            dataDictionary).GetActiveElements(serverFilters.GetSelectionFilter(database, timeEntityIdx))
                                                                                           .OrderBy(el => el.Idx)
                                                                                           .ToList();

            // No active element means no range can be built.
            if (!sortedElements.Any())
            {
                return null;
            }

            var startDateCode = sortedElements.First().Code;
            var endDateCode = sortedElements.Last().Code;

            return GetTimeRange(timeEntityIdx, startDateCode, endDateCode);
        }

        private static Tuple<DateTime, DateTime> GetTimeRangeForFiscalYearOrBimonthEntity(string database, ServerFilters serverFilters, DataDictionary dataDictionary, IEntityElementsListFactory entityElementsListFactory)
        {
            // The range always comes from entity 1's active elements and filter, whichever fiscal
            // year or bimonth entity was actually selected.
            var entityIdx = 1;
            var fiscalEntity = (Entity)dataDictionary.GetEntityFromIdx(entityIdx);

            List<Element> sortedElements = entityElementsListFactory.Create(fiscalEntity,
                                                                            database,
                                                                            null,
                                                                            dataDictionary).GetActiveElements(serverFilters.GetSelectionFilter(database, 1))
                                                                                           .OrderBy(el => el.Idx)
                                                                                           .ToList();

            if (!sortedElements.Any())
            {
                return null;
            }

            var startDateCode = sortedElements.First().Code;
            var endDateCode = sortedElements.Last().Code;

            return GetTimeRange(1, startDateCode, endDateCode);
        }
    }
}
