/*
 * Builds element lists for an entity and fetches their elements from the server in one of two
 * ways, depending on whether the entity caches. The factory sets the client filters and data
 * dictionary on a new list. GetElements later passes both to RetrieveElements, together with the
 * database name and the entity index.
 */
using System.Collections.Generic;
using BoardClientLibrary.DataStructures;
using BoardSharedStructures;
using BoardServerInterface;
using BoardServerInterface.ServerActions;
using BoardUtilities;

namespace BoardClientLibrary.DataStructures
{
    public class EntityElementsListFactory : IEntityElementsListFactory
    {
        public BaseEntityElementsList Create(Entity entity, string database, ClientFilters clientFilters,
                                             DataDictionary dataDictionary)
        {
            // The filter is an empty string rather than null, so for an entity without caching,
            // GetElements takes the capped, filtered branch instead of returning null.
            return new EntityElementsList(entity, database, string.Empty, SearchOption.Contains)
                   {
                       ClientFilters = clientFilters, DataDictionary = dataDictionary
                   };
        }
    }

    public class EntityElementsList : BaseEntityElementsList
    {
        /// <summary>
        /// parameterless, only for serialization
        /// </summary>
        public EntityElementsList() { }

        public EntityElementsList(Entity entity, string dbName, string filter, SearchOption searchOption)
            : base(entity, dbName, filter, searchOption) { }

        /// <summary>
        /// A caching entity asks for elements with 0, 0 as the paging arguments and no text filter.
        /// A non-caching entity is capped at MaxNonCachedElements and matched against Filter using
        /// SearchOption. A non-caching entity with a null Filter yields null, so callers must
        /// handle a null list.
        /// </summary>
        protected override List<Element> GetElements()
        {
            if (Entity.Caching)
            {
                return BoardServerInterface.BoardServerInterface.RetrieveElements(DBName, new RetrieveElementsParams(Entity.Idx, ClientFilters, 0, 0), DataDictionary).Elements;
            }
            else if (!Entity.Caching && Filter != null)
            {
                return BoardServerInterface.BoardServerInterface.RetrieveElements(DBName,
                    new RetrieveElementsParams(Entity.Idx, ClientFilters, 0, MaxNonCachedElements, Filter, SearchOption),
                        DataDictionary).Elements;
            }
            return null;
        }
    }
}
