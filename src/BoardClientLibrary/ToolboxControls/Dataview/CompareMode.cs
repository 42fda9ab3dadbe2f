/*
 * Comparison modes: Default, Numeric or Temporal, numbered zero through two.
 */
namespace BoardClientLibrary.ToolboxControls.Dataview {
  public enum CompareMode {
    Default,
    Numeric,
    Temporal
  }
}
