/*
 * Print commands that share a print manager: the screen action asks it to print, while the element
 * action casts it to PrintManagerInfragistics and prints only its Element.
 */
using System.Windows;

namespace BoardClientLibrary
{
  public abstract class PrintAction
  {
    public PrintManagerBase PrintManager { get; set; }

    public abstract void Execute();
  }

  public class PrintScreenAction : PrintAction
  {
    #region Methods

    public override void Execute()
    {
      this.PrintManager.Print();
    }

    #endregion
  }

  public class PrintElementAction : PrintAction
  {
    #region Properties

    public FrameworkElement Element { get; set; }

    #endregion

    #region Methods

    public override void Execute()
    {
      // The cast throws InvalidCastException when PrintManager is another PrintManagerBase
      // subclass.
      PrintManagerInfragistics printMngInf = (PrintManagerInfragistics)this.PrintManager;
      printMngInf.PrintFrameworkElement(this.Element, false);
    }

    #endregion
  }
}
