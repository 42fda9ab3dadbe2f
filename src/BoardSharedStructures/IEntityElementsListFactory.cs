/*
 * Builds an entity's element list for one database, its filters and dictionary.
 */
namespace BoardSharedStructures
{
    public interface IEntityElementsListFactory
    {
        BaseEntityElementsList Create(Entity entity, string database, ClientFilters clientFilters, DataDictionary dataDictionary);
    }
}
