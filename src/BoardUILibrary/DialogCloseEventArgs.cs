/*
 * Passes a modal dialog's result to closing handlers; the result is fixed when the object is
 * built, while KeepWindowOpen starts false and any handler may set it.
 */
using System;
using BoardUILibrary;
namespace BoardUILibrary {
  public partial class DialogCloseEventArgs : EventArgs {
    public DialogCloseEventArgs(ModalWindowResultEnum _modalWindowResult) {
      ModalWindowResult = _modalWindowResult;
      KeepWindowOpen = false;
    }
    public ModalWindowResultEnum ModalWindowResult {
      get;
      private set;
    }
    public bool KeepWindowOpen {
      get;
      set;
    }
  }
}
