/*
 * Translates filters between the activation-parameter form, which names databases, entities and
 * members, and the ClientFilters form, which keys selections by entity and element index,
 * resolving names through the current context's data dictionary. DecodeFilters goes from names to
 * indexes and throws on any name it cannot resolve, while EncodeFilters goes back and skips any
 * database without a dictionary. ConvertPagesIntoSelects merges the page selections of one filter
 * set into a clone of another as Include selections. When it adds a new entity that shares a tree
 * with a temporal dynamic selection, a server selection call turns that dynamic selection into an
 * explicit element list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BoardSharedStructures;
using BoardUtilities;
using BoardUtilities.Globalization;
using Action = System.Action;

namespace BoardSharedStructures
{
    public static class AvtivationParamsExtensions
    {
        /// <summary>
        /// Builds a fresh ClientFilters with one selection list per database; an unresolved
        /// database, entity or member name throws BoardClientException, so the caller never gets a
        /// partial result.
        /// </summary>
        public static ClientFilters DecodeFilters(this BoardActivationParams activationParams)
        {
            var filters = new ClientFilters();

            foreach (var actDb in activationParams.Selection)
            {
                var dataDictionary = BoardBaseClasses.BoardContext.Current.GetDataDictionary(actDb.Name);

                if (dataDictionary == null)
                {
                    throw new BoardClientException(Localize.Me(string.Format("Unable to find database '{0}'.", actDb.Name)));
                }

                filters.Selections.Add(actDb.Name, new List<UserSelection>());

                foreach (var actEntity in actDb.Entities)
                {
                    // Entities are matched by their Extended name against the normal entities, not
                    // by index.
                    var entity = dataDictionary.Entities_NormalAll.FirstOrDefault(
                        x => x.Extended == actEntity.Name);

                    if (entity == null)
                    {
                        throw new BoardClientException(Localize.Me(string.Format("Unable to find entity '{0}'.",
                            actEntity.Name)));
                    }

                    // One unfiltered element list per entity, with empty search text, serves as
                    // the first lookup for all of its members.
                    var lst = new BoardClientLibrary.DataStructures.EntityElementsList(entity, actDb.Name, string.Empty, SearchOption.Contains);
                    var selection = new UserSelection(entity, actEntity.SelectionMode);

                    foreach (var actMember in actEntity.Members)
                    {
                        // If the code is not in the unfiltered list, a second list is built with
                        // the member name as search text and searched again; only a miss in both
                        // reaches the exception below.
                        var element = lst.GetElementByCode(actMember.Name) ?? new BoardClientLibrary.DataStructures.EntityElementsList(entity, actDb.Name, actMember.Name, SearchOption.Contains).GetElementByCode(actMember.Name);

                        if (element == null)
                        {
                            throw new BoardClientException(Localize.Me(string.Format("Unable to find member '{0}'.", actMember.Name)));
                        }

                        selection.ElementsList.Add(new UserSelectionElement(element));
                    }

                    filters.Selections[actDb.Name].Add(selection);
                }
            }

            return filters;
        }
    }

    public static class ClientFiltersExtensions
    {
        /// <summary>
        /// Both the database name and the server lookup below are skipped for null keys and for
        /// databases with no data dictionary, so those selections are left out of the result rather
        /// than raising an error.
        /// </summary>
        public static List<BoardActivationDatabase> EncodeFilters(this ClientFilters filters)
        {
            var activationDatabases = new List<BoardActivationDatabase>();

            var dbList =
                filters.Selections.Keys.Cast<string>().Where(x => x != null);

            foreach (var dbName in dbList)
            {
                var dataDictionary = BoardBaseClasses.BoardContext.Current.GetDataDictionary(dbName);

                if (dataDictionary == null)
                {
                    continue;
                }

                var activationDatabase = new BoardActivationDatabase { Name = dbName };

                foreach (var userSelection in filters.GetSelection(dbName))
                {
                    // EntityIdx is used directly as an index into the dictionary's Entities
                    // collection.
                    var entity = dataDictionary.Entities[userSelection.EntityIdx];
                    var activationEntity = new BoardActivationEntity
                                          {
                                              Name = entity.Extended,
                                              SelectionMode = userSelection.Mode
                                          };

                    // The list is bound to the filters being encoded, so elements visible under
                    // them resolve locally.
                    var lst = new BoardClientLibrary.DataStructures.EntityElementsList(entity, dbName, string.Empty, SearchOption.Contains) { ClientFilters = filters };

                    foreach (var userSelectionElement in userSelection.ElementsList)
                    {
                        // An element missing from the local list is fetched from the server by
                        // database, entity and element index, and only its code is kept.
                        var element = lst.GetElement(userSelectionElement.ElementIdx) ?? ServiceLocator.BoardServerService.GetElementByIdx(dbName, userSelection.EntityIdx, userSelectionElement.ElementIdx);

                        var activationMember = new BoardActivationMember { Name = element.Code };

                        activationEntity.Members.Add(activationMember);
                    }

                    activationDatabase.Entities.Add(activationEntity);
                }

                activationDatabases.Add(activationDatabase);
            }

            return activationDatabases;
        }
        /// <summary>
        /// Removes only the first selection whose EntityIdx matches; later ones stay, and no match
        /// leaves the list unchanged.
        /// </summary>
        public static void RemoveSelection(List<UserSelection> sel, int entityIdx)
        {
            UserSelection selToRemove = null;

            foreach (UserSelection us in sel)
            {
                if (us.EntityIdx == entityIdx)
                {
                    selToRemove = us;
                    // Removal waits until after the loop because changing a List during foreach
                    // throws.
                    break;
                }
            }

            if (selToRemove != null)
            {
                sel.Remove(selToRemove);
            }
        }

        /// <summary>
        /// Returns a clone of destination with source pages merged in; a null source returns
        /// destination itself, uncloned, and a null destination starts from empty filters. The two
        /// delegates default to the context dictionary lookup and the server selection call, so
        /// callers can substitute them.
        /// </summary>
        public static ClientFilters ConvertPagesIntoSelects(this ClientFilters source, ClientFilters destination,
                                                            Func<string, DataDictionary> getDataDictionary = null, Func<string, ClientFilters, SelectResponse> executeSelection = null)
        {
            getDataDictionary = getDataDictionary ?? BoardBaseClasses.BoardContext.Current.GetDataDictionary;
            executeSelection = executeSelection ?? ExecuteSelection;
            if (source == null) { return destination; }
            if (destination == null) { destination = new ClientFilters(); }

            // All edits below go to this copy, so the caller's destination object is not changed.
            destination = BoardUtilities.Cloner.Clone(destination);

            // Databases whose page list is null are skipped.
            foreach (string dbName in source.Pages.Keys.OfType<string>().Where(db => source.Pages[db] != null))
            {
                if (!destination.Selections.Contains(dbName))
                {
                    // A database absent from destination takes all its pages, including empty
                    // ones, which the merge path below skips.
                    destination.Selections.Add(dbName, ConvertPageListIntoSelectList(source.Pages[dbName]));
                    continue;
                }

                // Here comes the composition logic
                foreach (var page in source.Pages[dbName])
                {
                    // An empty page is skipped so it cannot clear an existing selection on that
                    // entity.
                    if (page.ElementsList.Count == 0)
                    {
                        continue;
                    }

                    if (destination.Selections[dbName] == null)
                    {
                        destination.Selections[dbName] = new List<UserSelection>();
                    }

                    // Only the first selection on the page's entity is updated.
                    var select = destination.Selections[dbName].FirstOrDefault(s => page.EntityIdx == s.EntityIdx);
                    if (select != null)
                    {
                        // in case the destination selections contains a previously generated
                        // dynamic selection, overwrite it with a simple Selection
                        if (select is DynamicUserSelection)
                        {
                            // Remove then Add moves the replacement to the end of the list.
                            destination.Selections[dbName].Remove(select);
                            select = new UserSelection(select.EntityIdx, UserSelectionMode.Include);
                            destination.Selections[dbName].Add(select);
                        }

                        // The page's elements fully replace the old ones and the mode becomes
                        // Include: an Exclude of elements 3 and 5 met by a page of element 7 ends
                        // as Include of 7.
                        select.ElementsList.Clear();
                        select.ElementsList.AddRange(page.ElementsList);
                        select.Mode = UserSelectionMode.Include;
                    }
                    else
                    {
                        // A page on an entity with no selection yet is appended as a new Include
                        // selection.
                        destination.Selections[dbName].Add(ConvertPageIntoSelect(page));

                        // generate dynamic entities
                        // get the page entity info
                        var pageEntity = getDataDictionary(dbName).GetEntityFromIdx(page.EntityIdx);
                        // The predicate below assigns dynamicEntity, so afterwards it holds the
                        // entity of the matching selection, or of the last one checked if none
                        // matched.
                        IEntity dynamicEntity = null;

                        // look for dynamic entities that affect the selected entity
                        // those entities should precede this entity in the clientfilter list
                        var dynamicSelection = destination.Selections[dbName].OfType<DynamicUserSelection>().FirstOrDefault(s =>
                        {
                            dynamicEntity = getDataDictionary(dbName).GetEntityFromIdx(s.EntityIdx);
                            // A match must be temporal, not stand-alone, in the same tree as the
                            // page entity and at a different level.
                            return (dynamicEntity.IsTemporal && !dynamicEntity.IsStandAlone &&
                                    dynamicEntity.Tree == pageEntity.Tree && dynamicEntity.Level != pageEntity.Level);
                        });

                        if (dynamicSelection != null)
                        {
                            // get all elements from the temporal entities affected by the selection
                            var selectResponse = executeSelection(dbName, destination);
                            // Active elements are read through a list bound to source, using the
                            // server's filter for the dynamic entity.
                            var list = new BoardClientLibrary.DataStructures.EntityElementsList(dynamicEntity as Entity, dbName, null, SearchOption.Contains) { ClientFilters = source };

                            // The replacement lists explicitly the dynamic entity's active
                            // elements as an Include selection.
                            var sel = new UserSelection(dynamicSelection.EntityIdx, UserSelectionMode.Include)
                                      {
                                          ElementsList = list.GetActiveElements(selectResponse.ServerFilters.GetSelectionFilter(dbName, dynamicEntity.Idx)).Select(e => new UserSelectionElement(e.Idx)).ToList()
                                      };

                            // The dynamic selection is removed before its replacement is placed,
                            // so the list never holds both.
                            destination.Selections[dbName].Remove(dynamicSelection);

                            // insert the generated dynamic selection according to its level
                            if (dynamicEntity.Level < pageEntity.Level)
                            {
                                // A lower-level dynamic entity goes just before the page's
                                // selection: with [A, P] after removal, sel lands at index 1,
                                // giving [A, sel, P]; otherwise it is appended.
                                var insertPos = destination.Selections[dbName].FindIndex(selection => selection.EntityIdx == page.EntityIdx);
                                destination.Selections[dbName].Insert(insertPos, sel);
                            }
                            else
                            {
                                destination.Selections[dbName].Add(sel);
                            }
                        }
                    }
                }
            }

            // Both active-count collections are emptied on the returned copy.
            destination.ActiveCountSelection.Clear();
            destination.ActiveCountPages.Clear();

            return destination;
        }

        /// <summary>
        /// A null page list yields an empty selection list.
        /// </summary>
        private static List<UserSelection> ConvertPageListIntoSelectList(List<UserSelection> pages)
        {
            var selections = new List<UserSelection>();

            if (pages != null)
            {
                foreach (var page in pages)
                {
                    var select = ConvertPageIntoSelect(page);
                    selections.Add(select);
                }
            }

            return selections;
        }

        private static UserSelection ConvertPageIntoSelect(UserSelection page)
        {
            // The new list holds the same element objects, but adding to or removing from it
            // leaves the page's list unchanged.
            return new UserSelection(page.EntityIdx, UserSelectionMode.Include)
                   { ElementsList = new List<UserSelectionElement>(page.ElementsList) };
        }

        private static SelectResponse ExecuteSelection(string dbName, ClientFilters clientFilters)
        {
            // The database name is passed through and the third argument is always null.
            return BoardServerInterface.BoardServerInterface.ExecuteSelection(clientFilters, dbName, null);
        }
    }
}
