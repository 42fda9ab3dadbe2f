/*
 * Merge outcome for an item: New zero, Merged one, None two.
 */
namespace BoardClientLibrary.Valet {
  public enum MergeTypeEnum {
    New,
    Merged,
    None
  }
}
