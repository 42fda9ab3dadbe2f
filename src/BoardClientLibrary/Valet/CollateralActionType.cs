/*
 * Collateral action kinds numbered zero to four, with All as the last value.
 */
namespace BoardClientLibrary.Valet {
  public enum CollateralActionType {
    ColumnTypeAction,
    IncludeAction,
    ColIdCodeCleanAction,
    ColIdCodeEditAction,
    All
  }
}
