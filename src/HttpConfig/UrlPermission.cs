/*
 * Lists four URL permission kinds; All, valued zero, is the default.
 */
namespace HttpConfig {
  public enum UrlPermission {
    All,
    Registration,
    Delegation,
    Other
  }
}
