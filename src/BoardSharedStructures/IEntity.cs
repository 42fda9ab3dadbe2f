/*
 * Read-only view of an entity: its index, description, level, tree and two flags.
 */
namespace BoardSharedStructures
{
    public interface IEntity
    {
        int Idx { get; }
        string Description { get; }
        short Level { get; }
        int Tree { get; }
        bool IsTemporal { get; }
        bool IsStandAlone { get; }
    }
}
