/*
 * Plain counters for a merge: merged and new cubes, merged and new entities, and new
 * relationships.
 */
namespace BoardClientLibrary.Valet {
  public struct NewMergeSummary {
    public int MergedCubesCount;
    public int NewCubesCount;
    public int MergedEntitiesCount;
    public int NewEntitiesCount;
    public int NewRelationshipsCount;
  }
}
