/*
 * Prints a board page designer, or one of its child elements, or saves it as an image file. It
 * does this by briefly moving the content into a detached Viewbox sized to the target area.
 * GenerateViewBox takes the content off its live parent and puts it in m_Vbox. Callers then add a
 * LayoutUpdated handler, store a LayoutUpdatedArgs in the Viewbox Tag and force a layout pass, so
 * the handler prints or encodes the Viewbox once it is laid out. The handlers and PrintCore end in
 * RestoreOriginalSituation, which puts the content back, so one export must finish before another
 * starts on the same instance.
 */
namespace BoardClientLibrary
{
  #region Using

  using BoardSharedStructures;
  using BoardUtilities;
  using BoardUtilities.Globalization;
  using System;
  using System.IO;
  using System.Printing;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Media;
  using System.Windows.Media.Imaging;

  #endregion

  public class HardCopyPrint
  {
    #region Fields

    /// <summary>
    /// Rebuilt by every GenerateViewBox call; the handlers and RestoreOriginalSituation read its
    /// Child and Tag, so it must stay the same object until the content is restored.
    /// </summary>
    private Viewbox m_Vbox;

    private ExportImageFormat m_targetFormat;

    private string m_filePath;

    /// <summary>
    /// Set only when a whole designer is detached, and cleared once it is re-added.
    /// </summary>
    private Grid m_DiagramGrid;

    #endregion

    #region Methods

    /// <summary>
    /// The bitmap size comes from DesiredSize, so the element must already have been measured; a
    /// zero size yields an empty render.
    /// </summary>
    public void GenerateImage(UIElement element, ExportImageFormat targetFormat, string filePath)
    {
      m_targetFormat = targetFormat;
      m_filePath = filePath;
      var designerSize = ((FrameworkElement)element).DesiredSize;
      var size = new Size(designerSize.Width, ((FrameworkElement)element).DesiredSize.Height);
      IBoardPageDesigner designer = GenerateViewBox(element, false, size);
      // The handler is attached before UpdateLayout so that it sees the layout pass that this call
      // forces.
      m_Vbox.LayoutUpdated += vbox_LayoutUpdated_Image;
      m_Vbox.Tag = new LayoutUpdatedArgs(null, element, designer, size);
      m_Vbox.UpdateLayout();
    }

    public void Print(Screen screen, ref BoardPrintJobSettings settings)
    {
      PrintQueue myPrintQueue = null;
      PrintDialog printingDlg = new PrintDialog();
      PrintTicket printTicket = null;
      // CheckSettings may fill the print queue; if it stays null, nothing is printed.
      ReportingUtilities.CheckSettings(ref settings, ref myPrintQueue, printingDlg, ref printTicket);
      if (myPrintQueue != null)
      {
        // When a pager is selected, PrintManagerHardCopy prints instead of the Viewbox path.
        if (screen.SelectedPager != Guid.Empty)
        {
          var guid = screen.SelectedPager;
        }
        else
        {
          // With Stretch on, the Viewbox scales uniformly: a 1600x1000 designer in an 800x1000
          // printable area is drawn at half size, 800x500.
          IBoardPageDesigner designer = GenerateViewBox((UIElement)screen.PageDesigner, settings.Stretch, new Size(printingDlg.PrintableAreaWidth, printingDlg.PrintableAreaHeight));
          m_Vbox.LayoutUpdated += vbox_LayoutUpdated;
          m_Vbox.Tag = new LayoutUpdatedArgs(printingDlg, (UIElement)screen.PageDesigner, designer);
          m_Vbox.UpdateLayout();
          // Returning here keeps the Viewbox path from also reaching PrintManagerHardCopy.
          return;
        }

        PrintManagerHardCopy printManager = new PrintManagerHardCopy(screen, settings, printingDlg, null);
        printManager.Print();
      }
    }

    /// <summary>
    /// Prints right after Arrange instead of waiting for LayoutUpdated; the finally block restores
    /// the content even if PrintVisual throws.
    /// </summary>
    public void PrintCore(
      Screen screen,
      BoardPrintJobSettings settings,
      PrintDialog printingDlg)
    {
      IBoardPageDesigner designer = GenerateViewBox((UIElement)screen.PageDesigner, settings.Stretch, new Size(printingDlg.PrintableAreaWidth, printingDlg.PrintableAreaHeight));
      try
      {
        printingDlg.PrintVisual(m_Vbox, "Board");
      }
      catch (Exception)
      {
        BoardMessageBox.Show("Printer not found");
      }
      finally
      {
        this.RestoreOriginalSituation((UIElement)screen.PageDesigner, designer);
      }
    }

    public void Print(UIElement element, ref BoardPrintJobSettings settings)
    {
      PrintQueue myPrintQueue = null;
      PrintDialog printingDlg = new PrintDialog();
      PrintTicket printTicket = null;
      ReportingUtilities.CheckSettings(ref settings, ref myPrintQueue, printingDlg, ref printTicket);
      if (myPrintQueue != null)
      {
        IBoardPageDesigner designer = GenerateViewBox(element, settings.Stretch, new Size(printingDlg.PrintableAreaWidth, printingDlg.PrintableAreaHeight));
        m_Vbox.LayoutUpdated += vbox_LayoutUpdated;
        m_Vbox.Tag = new LayoutUpdatedArgs(printingDlg, element, designer);
        m_Vbox.UpdateLayout();
      }
    }

    /// <summary>
    /// Returns a non-null designer only for the third case, a plain child element, because only
    /// that case needs the parent passed back to RestoreOriginalSituation.
    /// </summary>
    private IBoardPageDesigner GenerateViewBox(UIElement element, bool blnStretch, Size sizevbox)
    {
      m_Vbox = new Viewbox();
      if (blnStretch)
      {
        m_Vbox.Stretch = Stretch.Uniform;
      }
      else
      {
        m_Vbox.Stretch = Stretch.None;
      }

      m_Vbox.Margin = new Thickness(0);
      m_Vbox.StretchDirection = StretchDirection.Both;
      m_Vbox.ClipToBounds = true;
      m_Vbox.HorizontalAlignment = HorizontalAlignment.Left;
      m_Vbox.VerticalAlignment = VerticalAlignment.Top;

      IBoardPageDesigner designer = null;
      // A WPF element can have only one parent, so the InkCanvas children are moved into a new
      // canvas. The original canvas stays in place, and taking index 0 each time keeps their
      // order.
      if (element is InkCanvas)
      {
        InkCanvas canvas = new InkCanvas();

        // get all elements from the IInkBoardPageDesigner and add them
        // back to the Board once the printing has finished
        while (((IBoardPageDesigner)element).Children.Count > 0)
        {
          FrameworkElement child = (FrameworkElement)((IBoardPageDesigner)element).Children[0];
          ((IBoardPageDesigner)element).Children.RemoveAt(0);
          canvas.Children.Add(child);
        }

        m_Vbox.Child = canvas;
      }
      else if (element is IBoardPageDesigner)
      {
        // get the parent of the designer
        m_DiagramGrid = (Grid)VisualTreeHelper.GetParent(element);
        // The designer must leave its Grid before it can become the Viewbox child; its visual
        // parent has to be a Grid for the cast above.
        m_DiagramGrid.Children.Remove(element);
        m_Vbox.Child = element;
      }
      else
      {
        // get the parent of the element
        Grid grid = new Grid();
        // The element's logical parent must be a designer; it is wrapped in a new Grid so the
        // Viewbox has a panel as its child.
        designer = (IBoardPageDesigner)((FrameworkElement)element).Parent;
        designer.Children.Remove(element);
        grid.Children.Add(element);

        m_Vbox.Child = grid;
      }

      Point pnt = new Point(0, 0);
      // The Viewbox is not in any visual tree, so it is arranged by hand at the origin with the
      // target size.
      m_Vbox.Arrange(new Rect(pnt, sizevbox));
      return designer;
    }

    private void vbox_LayoutUpdated_Image(object sender, EventArgs e)
    {
      string filePathtoSave = string.Empty;
      Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog();

      // get the LayoutUpdatedArgs object
      LayoutUpdatedArgs args = (LayoutUpdatedArgs)m_Vbox.Tag;
      // The handler is removed first so later layout passes do not export again.
      m_Vbox.LayoutUpdated -= this.vbox_LayoutUpdated_Image;
      m_Vbox.Stretch = Stretch.UniformToFill;
      m_Vbox.Margin = new Thickness(0);
      try
      {
        // At 96 DPI, pixels equal device-independent units; a 1200.7x800.2 size is truncated to a
        // 1200x800 bitmap.
        RenderTargetBitmap bmp = new RenderTargetBitmap((int)args.size.Width, (int)args.size.Height, 96, 96, PixelFormats.Pbgra32);
        bmp.Render(m_Vbox);

        MemoryStream ms = new MemoryStream();
        // Only the dialog filter and encoder differ between formats; any other format value leaves
        // the stream empty.
        if (m_targetFormat == ExportImageFormat.BMP)
        {
          dialog.Filter = Localize.Me("BMP Image") + " (*.bmp) | *.bmp";
          BmpBitmapEncoder encoder = new BmpBitmapEncoder { Frames = { BitmapFrame.Create(bmp) } };
          encoder.Save(ms);
        }
        else if (m_targetFormat == ExportImageFormat.JPEG)
        {
          dialog.Filter = Localize.Me("JPEG Image") + " (*.jpeg) | *.jpeg";
          JpegBitmapEncoder encoder = new JpegBitmapEncoder { Frames = { BitmapFrame.Create(bmp) } };
          encoder.Save(ms);
        }
        else if (m_targetFormat == ExportImageFormat.PNG)
        {
          dialog.Filter = Localize.Me("PNG Image") + " (*.png) | *.png";
          PngBitmapEncoder encoder = new PngBitmapEncoder { Frames = { BitmapFrame.Create(bmp) } };
          encoder.Save(ms);
        }

        // With no preset path the user is asked; a cancelled dialog leaves filePathtoSave empty,
        // so nothing is written.
        if (string.IsNullOrEmpty(m_filePath))
        {
          bool? result = dialog.ShowDialog();
          if (result.GetValueOrDefault() && result.HasValue)
          {
            filePathtoSave = dialog.FileName;
          }
        }
        else
        {
          filePathtoSave = m_filePath;
        }

        if (string.IsNullOrEmpty(filePathtoSave) == false)
        {
          MouseManager.SetWait();
          // The encoded bytes are loaded again as a System.Drawing bitmap, which writes the file.
          using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(ms))
          {
            bitmap.Save(filePathtoSave);
          }
        }
        ms.Close();
      }
      catch (Exception)
      {
        BoardMessageBox.Show("An error occured generating the image.", "Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
      }
      finally
      {
        // Runs after success or failure, so the content always goes back to its designer or grid.
        this.RestoreOriginalSituation(args.Element, args.Parent);
        MouseManager.SetToNull();
      }
    }

    /// <summary>
    /// Same one-shot pattern as the image handler, but it sends the laid-out Viewbox to the printer
    /// stored in the args.
    /// </summary>
    private void vbox_LayoutUpdated(object sender, EventArgs e)
    {
      // get the LayoutUpdatedArgs object
      LayoutUpdatedArgs args = (LayoutUpdatedArgs)m_Vbox.Tag;
      m_Vbox.LayoutUpdated -= this.vbox_LayoutUpdated;
      try
      {
        args.Dialog.PrintVisual(m_Vbox, "Board");
      }
      catch (Exception)
      {
        BoardMessageBox.Show("Printer not found");
      }
      finally
      {
        this.RestoreOriginalSituation(args.Element, args.Parent);
      }
    }

    /// <summary>
    /// Undoes GenerateViewBox case by case, choosing the branch by the same type tests. A re-added
    /// designer is appended at the end of the grid's Children, not at its old index.
    /// </summary>
    private void RestoreOriginalSituation(UIElement element, IBoardPageDesigner parent)
    {
      if (element is InkCanvas)
      {
        // get all elements from the IInkBoardPageDesigner and add them
        // back to the Board once the printing has finished
        while (((InkCanvas)m_Vbox.Child).Children.Count > 0)
        {
          FrameworkElement child = (FrameworkElement)((InkCanvas)m_Vbox.Child).Children[0];
          ((InkCanvas)m_Vbox.Child).Children.RemoveAt(0);
          ((IBoardPageDesigner)element).Children.Add(child);
        }
      }
      else if (element is IBoardPageDesigner)
      {
        // The Viewbox must let go of the designer before the grid can take it back.
        m_Vbox.Child = null;
        m_DiagramGrid.Children.Add(element);
        m_DiagramGrid = null;
      }
      else
      {
        ((Grid)m_Vbox.Child).Children.Remove(element);
        parent.Children.Add(element);
      }
    }

    /// <summary>
    /// Arranges and prints the element itself at the printable size, without a Viewbox or any
    /// detaching.
    /// </summary>
    private void PrintCanvas(UIElement element)
    {
      PrintDialog printDialog = new PrintDialog();

      if (printDialog.ShowDialog().Value == true)
      {
        Point pnt = new Point(0, 0);
        Size sz = new Size(printDialog.PrintableAreaWidth, printDialog.PrintableAreaHeight);
        element.Arrange(new Rect(pnt, sz));
        element.UpdateLayout();
        printDialog.PrintVisual(element, "Test");
      }
    }

    /// <summary>
    /// Prints an image snapshot of the control, so the live element is never moved and nothing has
    /// to be restored.
    /// </summary>
    private void PrintCoreBMP(UIElement element)
    {
      PrintDialog printDialog = new PrintDialog();
      if (printDialog.ShowDialog() == true)
      {
        Viewbox vbox = new Viewbox();
        vbox.Stretch = Stretch.Uniform;
        vbox.StretchDirection = StretchDirection.Both;
        vbox.HorizontalAlignment = HorizontalAlignment.Left;
        vbox.VerticalAlignment = VerticalAlignment.Top;
        FrameworkElement fe = (FrameworkElement)element;
        Image image = ReportingUtilities.GetImageFromControl(fe, 0);
        vbox.Child = image;

        Point p = new Point(0, 0);
        Size sz = new Size(printDialog.PrintableAreaWidth, printDialog.PrintableAreaHeight);
        vbox.Arrange(new Rect(p, sz));
        vbox.UpdateLayout();
        printDialog.PrintVisual(vbox, "Test");
      }
    }

    #endregion
  }

  /// <summary>
  /// Passed through the Viewbox Tag to the LayoutUpdated handlers. Dialog is null for image export,
  /// and size is zero unless the four-argument constructor set it.
  /// </summary>
  internal class LayoutUpdatedArgs
  {
    public PrintDialog Dialog;
    public IBoardPageDesigner Parent;
    public UIElement Element;
    public Size size;

    public LayoutUpdatedArgs(PrintDialog dialog, UIElement element, IBoardPageDesigner parent)
    {
      Dialog = dialog;
      Element = element;
      Parent = parent;
    }

    public LayoutUpdatedArgs(PrintDialog dialog, UIElement element, IBoardPageDesigner parent, Size size2Render)
    {
      Dialog = dialog;
      Element = element;
      Parent = parent;
      size = size2Render;
    }
  }
}
