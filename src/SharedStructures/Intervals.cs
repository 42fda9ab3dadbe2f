/*
 * Names five calendar interval sizes from year down to day, each given a readable label through a
 * Description attribute.
 */
using System.ComponentModel;
namespace BoardClientLibrary.ToolboxControls.Timebar {
  public enum IntervalsType {
    [Description("Year")]
    YEAR,
    [Description("Quarter")]
    QUARTER,
    [Description("Month")]
    MONTH,
    [Description("Week")]
    WEEK,
    [Description("Day")]
    DAY
  }
}
