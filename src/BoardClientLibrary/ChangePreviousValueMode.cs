/*
 * Ways to change a previous value, from Add zero to Divide seven.
 */
namespace BoardClientLibrary {
  public enum ChangePreviousValueMode {
    Add,
    Subtract,
    Percent,
    Increase,
    Decrease,
    Power,
    Multiply,
    Divide
  }
}
