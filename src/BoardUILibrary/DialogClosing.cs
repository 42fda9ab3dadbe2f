/*
 * Handler signature for dialog closing, receiving a DialogCloseEventArgs.
 */
namespace BoardUILibrary {
  public delegate void DialogClosing(object sender, DialogCloseEventArgs e);
}
