/*
 * Dialog validation contract: judge validity from a Button sender and the modal window.
 */
using BoardUILibrary;
namespace BoardUILibrary {
  public interface IDialogWithValidation {
    bool IsDialogValid(System.Windows.Controls.Button sender, BoardModalWindow win);
  }
}
