/*
 * Extends dialog validation with a check made while the dialog closes.
 */
using BoardUILibrary;
namespace BoardUILibrary {
  public interface IDialogWithIsClosingValidation : IDialogWithValidation {
    bool IsClosingDialogValid(object sender, BoardModalWindow win);
  }
}
