/*
 * Precision settings, numbered Manual zero, Narrow one and Loose two.
 */
namespace BoardClientLibrary.ToolboxControls.CutIron {
  public enum CutIronPrecision {
    Manual,
    Narrow,
    Loose
  }
}
