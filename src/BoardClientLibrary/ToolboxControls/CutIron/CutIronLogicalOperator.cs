/*
 * Word-matching operators, AllWords zero and AnyWord one, with readable Description labels.
 */
using System.ComponentModel;
namespace BoardClientLibrary.ToolboxControls.CutIron {
  public enum CutIronLogicalOperator {
    [Description("All Words")]
    AllWords,
    [Description("Any Word")]
    AnyWord
  }
}
