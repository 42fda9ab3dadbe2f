/*
 * Icon choices for a board message box, numbered zero to four, each with a Description label equal
 * to its name.
 */
namespace BoardClientLibrary {
  public enum BoardMessageBoxImageEnum {
    [System.ComponentModel.Description("None")]
    None,
    [System.ComponentModel.Description("Error")]
    Error,
    [System.ComponentModel.Description("Question")]
    Question,
    [System.ComponentModel.Description("Warning")]
    Warning,
    [System.ComponentModel.Description("Information")]
    Information
  }
}
