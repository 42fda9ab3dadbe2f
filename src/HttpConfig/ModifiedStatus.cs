/*
 * Lists four change states; Unmodified, valued zero, is the default.
 */
namespace HttpConfig {
  public enum ModifiedStatus {
    Unmodified,
    Added,
    Modified,
    Removed
  }
}
