/*
 * Declares a pair of calls an implementer uses to attach and detach its commands.
 */
namespace BoardCapsuleManager {
  public interface IHasCommandBindings {
    void AttachCommands();
    void DetachCommands();
  }
}
