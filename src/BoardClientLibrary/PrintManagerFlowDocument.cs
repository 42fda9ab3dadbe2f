/*
 * Builds a WPF FlowDocument report from a screen and turns it into an RTF file or a printed job.
 * Print adds an optional cover title and annotation, then either hands off to pager printing or
 * walks the screen's print list, appending each element through PrintElement, and writes the
 * result with PrintManagerRTF. PrintElement picks the output by the element's runtime type name:
 * cloned rich text, a pager heading, a data table, or a bitmap snapshot. Each of these is followed
 * by the element's annotation and a page-breaking section. PrintElementAsDocument sends one
 * element straight to a printer through FlowDocumentPrintCore instead. All paths share the single
 * m_document, which NewFile empties.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Windows;
using System.Windows.Documents;
using Block = System.Windows.Documents.Block;
using System.Windows.Media;
using System.Data;
using System.Printing;

using BoardBaseClasses;
using BoardSharedStructures;
using BoardUtilities;
using Procedures.Action;


namespace BoardClientLibrary
{
    /// <summary>
    /// Fills in the overridden steps of PrintManagerBase (generation, saving, new file, completion)
    /// around one FlowDocument.
    /// </summary>
    public class PrintManagerFlowDocument : PrintManagerBase, IDisposable
    {	
        /// <summary>
        /// Shared target of every generation path; blocks are appended here until NewFile clears
        /// them or the Document setter replaces the document.
        /// </summary>
        private FlowDocument m_document = new FlowDocument();

        public FlowDocument Document
        {
            get { return m_document; }
            set { m_document = value; }
        }

        /// <summary>
        /// Read only by CompletedOperation; the non-pager branch of Print writes RTF whatever this
        /// flag holds.
        /// </summary>
        private bool m_createRtfFile;

        public PrintManagerFlowDocument(Screen screen, bool createRtfFile, ISyncronizedAction action)
        {
            m_screen = screen;
            m_action = action;
            m_createRtfFile = createRtfFile;
        }

        /// <summary>
        /// Returns false without touching the document when the base check fails, otherwise true;
        /// the finally resets the wait cursor set at the start even if generation throws.
        /// </summary>
        public override bool Print()
        {
            if (!base.Print())
                return false;

            try
            {
                MouseManager.SetWait();

                m_document.FontFamily = new FontFamily("Verdana");
                m_document.FontSize = 12;

                // Cover page: a 32-point title with the screen name, then the screen-level
                // annotation only when one exists and annotations are enabled; the empty paragraph
                // spaces it from the first element.
                if (m_screen.PrintCoverPage)
                {
                    GenerateTitle(32, m_screen.ScreenName);

                    if (!string.IsNullOrEmpty(m_screen.PageDesigner.ConfigurationProperties.Annotation) && m_screen.PrintAnnotations)
                    {
                        m_document.Blocks.Add((Block)ReportingUtilities.LoadAnnotation(m_screen.PageDesigner.ConfigurationProperties.Annotation));
                        Paragraph blankParagraph = new Paragraph(new Run(""));
                        m_document.Blocks.Add(blankParagraph);
                    }
                }

                // An empty SelectedPager means no pager is configured, so m_pager is cleared and
                // the single-pass path below runs; a non-empty id still falls back to that path if
                // FindPagerForPagination returns null.
                if (m_screen.SelectedPager != Guid.Empty)
                {
                    m_pager = FindPagerForPagination();
                }
                else
                    m_pager = null;

                if (m_pager != null)
                    StartPagerPrinting();
                else
                {
                    // Single pass: build every element, write the RTF file from m_document at
                    // FileCreationPath, then notify the procedure action.
                    GenerateFlowDocumentCore();

                    PrintManagerRTF rtfManager = new PrintManagerRTF(m_screen, m_document, FileCreationPath, m_action);
                    rtfManager.Print();
                    NotifyProcedureActionCompleted();
                }
            }
            finally
            {
                MouseManager.SetToNull();
            }
            return true;
        }

        /// <summary>
        /// The RTF file is written from the current document before the base save logic and its
        /// callback run.
        /// </summary>
        protected override void SaveFile(SaveCompletedDelegate callback, object callbackParameter)
        {
            PrintManagerRTF rtfManager = new PrintManagerRTF(m_screen, m_document, FileCreationPath, m_action);
            rtfManager.Print();
            base.SaveFile(callback, callbackParameter);
        }

        /// <summary>
        /// Empties the shared document so the next generation starts without earlier blocks.
        /// </summary>
        protected override void NewFile()
        {
            m_document.Blocks.Clear();
        }

        public override string GetExtension()
        {
            return ".rtf";
        }

        /// <summary>
        /// The title is a Verdana paragraph in blue with a 1-unit bottom border drawn as a rule,
        /// followed by two empty paragraphs as spacing before the content.
        /// </summary>
        private void GenerateTitle(double fontSize, string strText)
        {
            Paragraph p = new Paragraph(new Run(strText));

            p.FontSize = fontSize;
            p.FontFamily = new FontFamily("Verdana");
            p.Foreground = new SolidColorBrush(Color.FromRgb(80, 130, 190));
            p.BorderThickness = new Thickness(0, 0, 0, 1);
            p.BorderBrush = new SolidColorBrush(Color.FromRgb(80, 130, 190));

            m_document.Blocks.Add(p);
            m_document.Blocks.Add(new Paragraph(new Run("")));
            m_document.Blocks.Add(new Paragraph(new Run("")));
        }

        /// <summary>
        /// Walks PrintList in order; ids that resolve to null or to INotPrintable elements are
        /// skipped but still counted.
        /// </summary>
        private void GenerateFlowDocumentCore()
        {

            int count = 0;

            foreach (Guid id in m_screen.PrintList)
            {
                count++;

                FrameworkElement element = m_screen.GetElementFromID(id);
                if (element != null && !(element is INotPrintable))
                    PrintElement(element);

                // True only on the last iteration, adding one trailing empty paragraph; an empty
                // PrintList adds nothing. With three ids, count reaches 3 on the third and the
                // paragraph follows it.
                if (count == m_screen.PrintList.Count)
                {
                    m_document.Blocks.Add(new Paragraph(new Run(String.Empty)));
                }
            }
        }



        /// <summary>
        /// Element kinds are told apart by runtime type name, and their properties are read by
        /// reflection by name, so renaming those controls or properties changes which branch runs.
        /// </summary>
        private void PrintElement(FrameworkElement element)
        {
            Layout layout = null;

            if (element is BoardBaseControl)
            {

                // Layout is only read for BoardBaseControl; for other elements it stays null.
                PropertyInfo layoutProperty = element.GetType().GetProperty("Layout");

                if (layoutProperty != null)
                    layout = (Layout)layoutProperty.GetValue(element, null);

                // Pagers get their own larger heading from FullDescription below, so the generic
                // 18-point title is skipped for them.
                if (element.GetType().Name != "PagerControl")
                    GenerateTitle(18, ReportingUtilities.GetElementTitle(element));
            }

            if (element.GetType().Name == "RtfControl")
            {
                PropertyInfo documentProperty = element.GetType().GetProperty("Document");
                if (documentProperty != null)
                {
                    // The control's document is cloned through XAML so its blocks can be moved
                    // into m_document without emptying the control; the ArrayList snapshot keeps
                    // the loop off the clone's own collection while blocks leave it.
                    ArrayList blocks = new ArrayList(Cloner.XamlClone((FlowDocument)documentProperty.GetValue(element, null)).Blocks);

                    foreach (Block block in blocks)
                    {
                        m_document.Blocks.Add(block);
                    }

                    //we insert a void text lin for sake of clarity
                    Paragraph blankParagraph = new Paragraph(new Run(""));
                    m_document.Blocks.Add(blankParagraph);
                }
            }
            else if (element.GetType().Name == "PagerControl")
            {
                PropertyInfo fullDescriptionProperty = element.GetType().GetProperty("FullDescription");

                if (fullDescriptionProperty != null)
                {
                    GenerateTitle(22, (string)fullDescriptionProperty.GetValue(element, null));
                }

            }
            else if ((element.GetType().Name == "DataViewControl") || element is IBoardValueOwner)
            {
                // Data views and value owners are rendered as an RTF table from their
                // PrintingTable, laid out with the control's layout.
                PropertyInfo printingTableProperty = element.GetType().GetProperty("PrintingTable");

                if (printingTableProperty != null)
                {
                    DataTable printingTable = printingTableProperty.GetValue(element, null) as DataTable;

                    RowFormatterSettings rowFormatterSettings = new RowFormatterSettings();
                    // A saved entity row formatter, if any, is fetched from the server by
                    // database, entity index and name; without one the settings stay at their
                    // defaults.
                    SelectedRowFormatter selectedRowFormatter = ((DataViewLayout)layout).EntityBasedRowFormatterForSerialization;

                    if (selectedRowFormatter != null)
                    {
                        try
                        {
                            rowFormatterSettings.RowFormatter = ServiceLocator.BoardServerService.EntityRowsFormatLoad(layout.CoreLayout.DatabaseName, selectedRowFormatter.EntityIdx, selectedRowFormatter.Name);
                            rowFormatterSettings.EntityIdx = selectedRowFormatter.EntityIdx;
                        }
                        catch
                        {
                            //it may happen that the configuration of the dataview has still not been reloaded after a change in the
                            //metadata structure, thus the statement above fails and the rowformatter cannot be serialized as a selectedrowformatter
                        }
                    }

                    // The table border brush comes from the Border property of the control's
                    // configuration object, also read by reflection.
                    PropertyInfo confProperty = element.GetType().GetProperty("DataViewConfigurationProperties");

                    object dataViewConfigurationProperties = confProperty.GetValue(element, null);

                    Brush borderBrush = (Brush)dataViewConfigurationProperties.GetType().GetProperty("Border").GetValue(dataViewConfigurationProperties, null);

                    ReportingUtilities.GenerateRTFTable(m_document, printingTable, layout, false, rowFormatterSettings, borderBrush, true);
                }
            }
            else
            {
                // Any other element is arranged at its current actual size, captured as an image
                // of that same size, and added inline as its own paragraph.
                element.Arrange(new Rect(0, 0, element.ActualWidth, element.ActualHeight));
                System.Windows.Controls.Image imageComponent = ReportingUtilities.GetImageFromControl(element, 0);
                imageComponent.Width = element.ActualWidth;
                imageComponent.Height = element.ActualHeight;
                InlineUIContainer newImageControl = new InlineUIContainer(imageComponent);
                Paragraph newParagraph = new Paragraph(newImageControl);
                m_document.Blocks.Add(newParagraph);
            }

            BoardBaseControl control = element as BoardBaseControl;

            // Control annotations follow the element's content, with a spacer, only when text
            // exists and the screen enables annotations.
            if (control != null && !string.IsNullOrEmpty(control.ConfigurationProperties.Annotation) && m_screen.PrintAnnotations)
            {
                m_document.Blocks.Add((Block)ReportingUtilities.LoadAnnotation(control.ConfigurationProperties.Annotation));
                Paragraph blankParagraph = new Paragraph(new Run(""));
                m_document.Blocks.Add(blankParagraph);
            }

            //It adds a void section so that any new element is added
            //to a next page. This allows to properly support the
            //'New page' functionality.
            Section section = new Section();
            section.BreakPageBefore = true;
            m_document.Blocks.Add(section);
        }

        //This section deals with printing a single element using a FlowDocument element
        public void PrintElementAsDocument(FrameworkElement element, BoardPrintJobSettings settings, bool printAnnotations)
        {
            // Prints one element directly: CheckSettings fills the queue and ticket through its
            // ref parameters, and on false nothing is generated and an error box is shown instead.
            PrintQueue pq = null;
            System.Windows.Controls.PrintDialog printingDlg = new System.Windows.Controls.PrintDialog();
            PrintTicket ticket = null;

            if (ReportingUtilities.CheckSettings(ref settings, ref pq, printingDlg, ref ticket))
            {
                // Orientation is decided here on the ticket; FlowDocumentPrintCore reads it back
                // to size the pages.
                if (BoardPrintJobSettings.IsLandscapeOriented(m_screen, settings))
                {
                    ticket.PageOrientation = PageOrientation.Landscape;
                }

                m_document.FontFamily = new FontFamily("Verdana");
                m_document.FontSize = 12;

                PrintElement(element);

                // The element's ToString result becomes the print job title.
                FlowDocumentPrintCore(element.ToString(), pq, printingDlg, ticket);

                // After printing, the element's parent is rearranged as well, in addition to the
                // parameterless call made by FlowDocumentPrintCore.
                if (element.Parent is FrameworkElement)
                {
                    FrameworkElement parentWithEvents = element.Parent as FrameworkElement;
                    RearrangeScreenObjects(parentWithEvents);
                }

            }
            else
                BoardMessageBox.Show("Cannot print document, provided settings are wrong", "Print error", MessageBoxButton.OK, MessageBoxImage.Hand);
        }


        private void FlowDocumentPrintCore(String title, PrintQueue queue, System.Windows.Controls.PrintDialog printingDlg, PrintTicket ticket)
        {
            try
            {
                // Page size comes from the ticket's media size, with the dimensions swapped for
                // either landscape: media 816 by 1056 gives pages 1056 wide and 816 tall.
                DocumentPaginator paginator = ((IDocumentPaginatorSource)m_document).DocumentPaginator;

                if (ticket.PageOrientation == PageOrientation.Landscape || ticket.PageOrientation == PageOrientation.ReverseLandscape)
                    paginator.PageSize = new Size(ticket.PageMediaSize.Height.Value, ticket.PageMediaSize.Width.Value);
                else
                    paginator.PageSize = new Size(ticket.PageMediaSize.Width.Value, ticket.PageMediaSize.Height.Value);

                // Padding is 96 on the left and 76 elsewhere; at 96 units per inch that is a
                // one-inch left margin. An infinite ColumnWidth keeps the content in one column
                // across the page.
                m_document.PagePadding = new System.Windows.Thickness(96, 76, 76, 76);
                m_document.ColumnWidth = Double.PositiveInfinity;
                printingDlg.PrintDocument(paginator, title);
            }
            catch
            {
                // Any failure while paginating or printing is reported in a message box instead of
                // propagating; the finally still rearranges the screen.
                BoardMessageBox.Show("Error during the generation of the report", "Reporting error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            finally
            {
                RearrangeScreenObjects();
            }
        }

        /// <summary>
        /// Generation used by the base flow only builds the document; writing the file is left to
        /// CompletedOperation or SaveFile.
        /// </summary>
        protected override bool GenerateCore()
        {
            GenerateFlowDocumentCore();
            return true;
        }

        protected override void CloseApplication()
        {
        }

        /// <summary>
        /// Writes RTF only when the constructor asked for it, reports information or, if writing
        /// throws, an error, and resets the cursor in every case.
        /// </summary>
        protected override void CompletedOperation()
        {
            try
            {

                if (m_createRtfFile)
                {
                    PrintManagerRTF rtfManager = new PrintManagerRTF(m_screen, m_document, FileCreationPath, m_action);
                    rtfManager.Print();
                }

                NotifyCompletedOperation(BoardMessageBoxImageEnum.Information);
            }
            catch
            {
                NotifyCompletedOperation(BoardMessageBoxImageEnum.Error);
            }
            finally
            {
                MouseManager.SetToNull();
            }
        }

        /// <summary>
        /// Nothing is released here; the shared document keeps its blocks.
        /// </summary>
        public void Dispose()
        {
        }


    }
}
