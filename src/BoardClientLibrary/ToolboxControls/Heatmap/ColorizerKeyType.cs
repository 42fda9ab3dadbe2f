/*
 * Fifteen colour schemes for a heatmap colorizer key, from LightBlue zero to ReverseRainbow
 * fourteen.
 */
namespace BoardClientLibrary.ToolboxControls.Heatmap {
  public enum ColorizerKeyType {
    LightBlue,
    Green,
    Violet,
    Red,
    DarkBlue,
    Orange,
    LightGreen,
    Brown,
    Ocean,
    DarkGreen,
    Blue,
    Black,
    Yellow,
    Rainbow,
    ReverseRainbow
  }
}
