/*
 * Reset options: clear all, or convert edited cells to simulated ones.
 */
namespace BoardClientLibrary {
  public enum ResetMode {
    ClearAll,
    ConvertEditedCellsToSimulated
  }
}
