/*
 * Turns a screen's widgets into an Infragistics report and sends it to a printer, writes it as
 * XPS, or makes a PDF by converting a temporary XPS with an external xps2pdf.exe process.
 * PrintElement adds one or more PrintSection entries for each widget. InitializeReportObject then
 * applies printer settings and turns the collected list, in order, into report sections, and the
 * result is printed, exported or shown in a capped preview window. PrintSections is shared state:
 * it fills up across calls and is emptied when PrintEnded fires, when the preview opens, or by
 * NewFile. Printing a whole capsule visits its screens in name order, waiting for layout and
 * render events on each screen. The save and non-broadcast completion paths wait until the WPF
 * dispatcher is idle before they build the report.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Printing;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using ActiproSoftware.Windows.Controls.Ribbon;
using BoardBaseClasses;
using BoardCapsuleManager;
using BoardSharedStructures;
using BoardUtilities;
using BoardUtilities.Globalization;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.Reporting;
using Infragistics.Windows.Reporting.Events;
using Microsoft.Win32;

namespace BoardClientLibrary
{
    /// <summary>
    /// Keeps state between the collection step and the report step, so one instance serves one
    /// print or export run at a time.
    /// </summary>
    public class PrintManagerInfragistics : PrintManagerBase, IDisposable
    {
        /// <summary>
        /// Picks the output: Print sends the report to a print queue, XPS exports to a file, and
        /// PDF exports XPS to a temporary file that is then converted. It also decides the value
        /// GetExtension returns.
        /// </summary>
        public enum ElaborationType
        {
            Print,
            XPS,
            PDF
        }

        /// <summary>
        /// Caps preview output. ShowPreviewDialog limits the page range to pages 1 through this
        /// value, and in preview mode PrintElement reports false once this many sections exist,
        /// which stops GenerateReportCore from adding more widgets.
        /// </summary>
        private const int previewPageLimit = 5;

        /// <summary>
        /// Sections in the order they were added. CreateSections makes one report section from each
        /// entry, so this order is the page order.
        /// </summary>
        private List<PrintSection> m_PrintSections;
        private List<PrintSection> PrintSections
        {
            get
            {
                if (m_PrintSections == null)
                {
                    m_PrintSections = new List<PrintSection>();
                }
                return m_PrintSections;
            }
            set
            {
                m_PrintSections = value;
            }
        }

        /// <summary>
        /// Holds disposable grid wrappers that PrintElement obtains through reflection. They are
        /// disposed and cleared in PrintEnded, not in Dispose.
        /// </summary>
        private List<IDisposable> m_objectsToDispose;
        public List<IDisposable> ObjectsToDispose
        {
            get
            {
                if (m_objectsToDispose == null)
                {
                    m_objectsToDispose = new List<IDisposable>();
                }
                return m_objectsToDispose;
            }
        }
        private BoardPrintJobSettings m_settings;

        private bool m_printAnnotations;
        private bool m_preview;
        private ElaborationType m_elaborationType;
        
        /// <summary>
        /// Saved by SaveFile so the deferred dispatcher-idle handler can pass them on to the base
        /// SaveFile.
        /// </summary>
        private SaveCompletedDelegate m_callback;

        private object m_callbackParameter;

        /// <summary>
        /// Maps screen name to screen id for capsule printing. Because it is sorted by name,
        /// screens are printed alphabetically, and each entry is removed once its screen has been
        /// processed.
        /// </summary>
        private SortedDictionary<String, Guid> m_sortedScreenList;
        Capsule m_capsule = null;

        #region Constructor
        /// <summary>
        /// Defaults to sending the report to a printer.
        /// </summary>
        public PrintManagerInfragistics(Screen screen, BoardPrintJobSettings settings, Procedures.Action.ISyncronizedAction action)
            : this(screen, settings, action, ElaborationType.Print)
        {
        }

        /// <summary>
        /// Uses the blackboard capsule for blackboard screens and the current capsule otherwise.
        /// When the screen is null, m_printAnnotations keeps its default of false.
        /// </summary>
        public PrintManagerInfragistics(Screen screen, BoardPrintJobSettings settings, Procedures.Action.ISyncronizedAction action, ElaborationType elType)
        {
            if (screen != null && screen.ScreenType == ScreenType.blackboard)
                m_capsule = BoardContext.Current.CurrentBlackBoardCapsule;
            else
                m_capsule = BoardContext.Current.CurrentCapsule;
            
            if (m_capsule != null)
            {
                PrintTemplateData template = PrintTemplateManager.GetPrintTemplate(m_capsule, m_capsule.SelectedPrintTemplate);
                
                // Makes sure the capsule has a print template before printing when the selected
                // one cannot be found.
                if (template == null)
                {
                    PrintTemplateManager.CreateEmptyPrintTemplate(m_capsule);
                }
            }
            m_elaborationType = elType;

            m_action = action;
            m_screen = screen;
            m_settings = settings;
            if (screen != null)
            {
                m_printAnnotations = screen.PrintAnnotations;
            }
        }
        #endregion Constructor

        #region Methods
        /// <summary>
        /// Print output has no file, so it returns an empty string.
        /// </summary>
        public override string GetExtension()
        {
            if (m_elaborationType == ElaborationType.XPS)
            {
                return ".xps";
            }
            else if (m_elaborationType == ElaborationType.PDF)
            {
                return ".pdf";
            }
            return "";
        }

        /// <summary>
        /// Overrides the screen's own annotation setting for this run only, then follows the normal
        /// print path in preview mode.
        /// </summary>
        public void PrintPreview(bool printAnnotations)
        {
            m_printAnnotations = printAnnotations;
            Print(true);
        }
        public override bool Print()
        {
            return this.Print(false);
        }
        /// <summary>
        /// When base.Print refuses, it returns false before the wait cursor is set. If a pager is
        /// found, paging is handed to StartPagerPrinting and true is returned at once. Otherwise
        /// sections are collected, the report is built and dispatched, and
        /// NotifyProcedureActionCompleted runs whether this succeeds or fails.
        /// </summary>
        public bool Print(bool preview)
        {
            this.m_preview = preview;
            try
            {
                if (!base.Print())
                    return false;

                MouseManager.SetWait();

                // The cover page comes first because sections print in insertion order. It uses
                // the screen annotation, the screen name as title and a 32-point font.
                if (m_screen.PrintCoverPage)
                {
                    AddGenericControlSection(null, m_screen.PageDesigner.ConfigurationProperties.Annotation, m_screen.ScreenName, 32, m_printAnnotations);
                }

                // A pager is looked up only when the screen has selected one and the code is not
                // running as the proxy service; otherwise output is not paged.
                if (m_screen.SelectedPager != Guid.Empty)
                {
                    if (!BoardContext.Current.IsProxyService)
                        m_pager = this.FindPagerForPagination();
                    else m_pager = null;

                }
                else
                {
                    this.m_pager = null;
                }
                if (m_pager != null)
                {
                    this.m_preview = preview;
                    StartPagerPrinting();
                }
                else
                {
                    try
                    {
                        // The bool result is not used here. In preview mode, a false result only
                        // means the page cap was reached, and the report is still built from the
                        // sections collected so far.
                        GenerateReportCore();
                        RearrangeScreenObjects();

                        Report reportObj = null;
                        // The result is false when printer settings could not be applied. For
                        // Print output it is negated into the first argument of Report.Print, so
                        // the print dialog is shown and the user can pick a printer.
                        bool result = InitializeReportObject(ref reportObj);
                        if (preview)
                        {
                            ShowPreviewDialog(reportObj, new PrintScreenAction(){PrintManager = this});
                        }
                        else
                        {
                            if (m_elaborationType == ElaborationType.Print)
                            {
                                reportObj.Print(!result, true);
                            }
                            else if (m_elaborationType == ElaborationType.XPS)
                            {
                                this.ExecuteExport(reportObj);
                            }
                            else if (m_elaborationType == ElaborationType.PDF)
                            {
                                ExecuteExportPDF(reportObj, m_screen.SavePDFFilePath);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Under the proxy service there is no interactive notification, so the
                        // exception reaches the caller instead.
                        if (BoardContext.Current.IsProxyService) throw;
                        WorkspaceCommands.ShowNotification.Execute(new Notification(Localize.Me("Printing operation aborted"), BoardMessageBoxImageEnum.Information), BoardContext.Current.MainWindow);

                        return false;
                    }
                    finally
                    {
                        NotifyProcedureActionCompleted();
                    }
                }
            }
            finally
            {
                MouseManager.SetToNull();
            }
            return true;
        }

        /// <summary>
        /// With no configured XPS path, the user chooses a file. Cancelling the dialog exports
        /// nothing and raises no error. A configured path is passed through Utils.ParseFilePath
        /// before export.
        /// </summary>
        private void ExecuteExport(Report report)
        {
            if (string.IsNullOrEmpty(m_screen.SaveXPSFilePath))
            {
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.FileName = m_screen.SaveXPSFilePath;
                saveFileDialog.Filter = ReportingUtilities.GetXPSDialogFilter();
                if (saveFileDialog.ShowDialog() == true)
                {
                    report.Export(OutputFormat.XPS, saveFileDialog.FileName);
                }
            }
            else
            {
                report.Export(OutputFormat.XPS, Utils.ParseFilePath(m_screen.SaveXPSFilePath));
            }
        }
        #region Export PDF

        /// <summary>
        /// Works like ExecuteExport but produces a PDF through GeneratePdf. An empty path opens a
        /// save dialog, and cancelling it writes nothing.
        /// </summary>
        private void ExecuteExportPDF(Report report, string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.FileName = path;
                saveFileDialog.Filter = ReportingUtilities.GetPDFDialogFilter();
                
                if (saveFileDialog.ShowDialog() == true)
                {
                    GeneratePdf(saveFileDialog.FileName, report);
                }
            }
            else
            {
                path = Utils.ParseFilePath(path);
                GeneratePdf(path, report);
                
            }

        }


        /// <summary>
        /// Writes XPS next to the target and converts it. For example, "out.pdf" is first exported
        /// as "out.pdf.tmp", any existing "out.pdf" is deleted, and the converter is run with the
        /// temporary file and the target as its last two quoted arguments. The call blocks until
        /// the process exits, then removes the temporary file.
        /// </summary>
        private void GeneratePdf(String path, Report report)
        {
            string tempPath = path + ".tmp";
            report.Export(OutputFormat.XPS, tempPath);

            if (File.Exists(path))
            {
                File.Delete(path);
            }

            // The converter must sit in the same folder as the calling assembly.
            ProcessStartInfo startInfo = new ProcessStartInfo(System.IO.Path.GetDirectoryName(Assembly.GetCallingAssembly().Location) + "\\xps2pdf.exe");
            startInfo.Arguments = "\"-$\" \"<XPS2PDF_LICENSE_KEY>\" \"" + tempPath + "\" \"" + path + "\"";
            startInfo.CreateNoWindow = false;
            startInfo.WindowStyle = ProcessWindowStyle.Hidden;

            using (Process process = new Process { StartInfo = startInfo })
            {
                process.Start();
                process.WaitForExit();
                // A failure to delete the temporary file is ignored, so a leftover .tmp file does
                // not fail an export that has finished.
                try
                {
                    File.Delete(tempPath);
                    
                }
                catch
                {
                }
            }
        }
        #endregion

        /// <summary>
        /// Always builds a complete report, even when SetPrinterSettings fails, so callers can
        /// still preview it or print it with a dialog. Sections come from the current
        /// PrintSections, so all collection must be done before this call. It subscribes PrintEnded
        /// so that cleanup runs after printing.
        /// </summary>
        private bool InitializeReportObject(ref Report reportObj)
        {
            reportObj = new Report();
            //call operation closing method
            reportObj.PrintEnded += PrintEnded;

            reportObj.ReportSettings.RepeatType = RepeatType.Sections;
            reportObj.PageContentTemplate = null;
            //set printer setting
            bool result = SetPrinterSettings(reportObj);
            if (m_screen != null)
            {
                if (reportObj.ReportSettings.PrintQueue != null && reportObj.ReportSettings.PrintQueue.CurrentJobSettings != null)
                {
                    // Sets the print job description to the screen name so the job can be
                    // identified in the print queue.
                    reportObj.ReportSettings.PrintQueue.CurrentJobSettings.Description = m_screen.ScreenName;
                }

                // FitDataViewToPage switches horizontal pagination to Mosaic mode.
                if (m_screen.FitDataViewToPage)
                {
                    reportObj.ReportSettings.HorizontalPaginationMode = HorizontalPaginationMode.Mosaic;
                }
            }

            //create report sections
            CreateSections(reportObj);
            return result;
        }

        /// <summary>
        /// Runs once per report because it unsubscribes itself. It disposes the grid wrappers and
        /// drops section references, then empties PrintSections so the next run starts with no
        /// leftover pages.
        /// </summary>
        private void PrintEnded(object sender, PrintEndedEventArgs e)
        {
            Report report = sender as Report;
            if (report == null)
            {
                return;
            }
            report.PrintEnded -= this.PrintEnded;
            foreach (IDisposable it in ObjectsToDispose)
            {

                it.Dispose();

            }
            ObjectsToDispose.Clear();
            foreach (PrintSection ps in PrintSections)
            {
                ps.control = null;
                ps.contentTemplate = null;
                ps.headerTemplate = null;
            }

            PrintSections.Clear();
        }

        /// <summary>
        /// An empty template name gives a null template rather than a lookup. Each section uses the
        /// shared footer template, and the owning screen's id is set as footer content only when it
        /// is not Guid.Empty.
        /// </summary>
        private void CreateSections(Report reportObj)
        {

            foreach (PrintSection ps in PrintSections)
            {
                EmbeddedVisualReportSection sec = new EmbeddedVisualReportSection(ps.control);
               
                if (!string.IsNullOrEmpty(ps.contentTemplate))
                {
                    sec.PageContentTemplate = GetTemplate(ps.contentTemplate);
                }
                else
                {
                    sec.PageContentTemplate = null;
                }
                if (!string.IsNullOrEmpty(ps.headerTemplate))
                {
                    sec.PageHeaderTemplate = GetTemplate(ps.headerTemplate);
                }
                else
                {
                    sec.PageHeaderTemplate = null;
                }
                sec.PageHeader = ps.headerText;
                sec.PageFooterTemplate = GetTemplate("FooterTemplate");
                if (ps.screenID != Guid.Empty)
                {
                    sec.PageFooter = ps.screenID;
                }
                reportObj.Sections.Add(sec);
            }
        }

        /// <summary>
        /// Export is delayed until the dispatcher has no pending work, so any rendering started
        /// earlier can finish before the report is built.
        /// </summary>
        protected override void SaveFile(PrintManagerBase.SaveCompletedDelegate callback, object callbackParameter)
        {
            m_callback = callback;
            m_callbackParameter = callbackParameter;
            Application.Current.Dispatcher.Hooks.DispatcherInactive += Hooks_DispatcherInactiveBroadCasting;
        }
        /// <summary>
        /// Unsubscribes first so the export runs once. It exports to FileCreationPath and then lets
        /// the base class complete the save with the stored callback.
        /// </summary>
        private void Hooks_DispatcherInactiveBroadCasting(object sender, EventArgs e)
        {
            Application.Current.Dispatcher.Hooks.DispatcherInactive -= Hooks_DispatcherInactiveBroadCasting;
            ExecuteExportOperation(FileCreationPath);
            base.SaveFile(m_callback, m_callbackParameter);
        }

        /// <summary>
        /// Uses the field directly so no list is created when none exists yet.
        /// </summary>
        protected override void NewFile()
        {
            if (m_PrintSections != null)
            {
                m_PrintSections.Clear();
            }
        }

        #region Printer Settings
       
        /// <summary>
        /// Returns false when CheckSettings rejects the job settings, or when the page size cannot
        /// be read from the selected printer. In that case the user sees "Please select a printer".
        /// The margin is set before any check, so the report has a margin on every path.
        /// </summary>
        private bool SetPrinterSettings(Report reportObj)
        {
            PrintQueue printQueue = null;
            PrintDialog printDialog = new PrintDialog();

            PrintTicket printTicket = null;
            bool ret = true;
            reportObj.ReportSettings.Margin = m_screen != null ? m_screen.GetScreenPrintingMargin() : Utils.DefaultPrintMarginsPortrait;

            if (ReportingUtilities.CheckSettings(ref m_settings, ref printQueue, printDialog, ref printTicket))
            {
                // Falls back to the dialog's ticket when CheckSettings did not supply one.
                if (printTicket == null)
                {
                    printTicket = printDialog.PrintTicket;
                }
                if (printTicket != null)
                {
                    if (BoardPrintJobSettings.IsLandscapeOriented(m_screen, m_settings)) 
                        printTicket.PageOrientation = System.Printing.PageOrientation.Landscape;
                    else 
                        printTicket.PageOrientation = System.Printing.PageOrientation.Portrait;
                }

                reportObj.ReportSettings.PrintQueue = printDialog.PrintQueue;

                // Orientation is chosen in this order: a screen fixed to portrait, then a screen
                // fixed to landscape, then the orientation in the print dialog's ticket.
                if (m_screen != null && m_screen.IsPortraitDocument)
                {
                    reportObj.ReportSettings.PageOrientation = Infragistics.Windows.Reporting.PageOrientation.Portrait;
                }
                else if (m_screen != null && m_screen.IsLandscapeDocument)
                {
                    reportObj.ReportSettings.PageOrientation = Infragistics.Windows.Reporting.PageOrientation.Landscape;
                }
                else if (printDialog.PrintTicket.PageOrientation == System.Printing.PageOrientation.Portrait)
                {
                    reportObj.ReportSettings.PageOrientation = Infragistics.Windows.Reporting.PageOrientation.Portrait;
                }
                else
                {
                    reportObj.ReportSettings.PageOrientation = Infragistics.Windows.Reporting.PageOrientation.Landscape;
                }

                if (reportObj.ReportSettings.PageOrientation == Infragistics.Windows.Reporting.PageOrientation.Landscape)
                {
                    // Without a screen, landscape pages get a fixed margin of 60 left, 20 top, 20
                    // right and 50 bottom. With a screen, the screen margin is applied again.
                    if (m_screen == null)
                    {
                        reportObj.ReportSettings.Margin = new Thickness(60, 20, 20, 50);
                    }
                    else
                    {
                        reportObj.ReportSettings.Margin = m_screen.GetScreenPrintingMargin();
                    }
                }

               
                // The proxy service has no interactive printer. A zero printable area falls back
                // to 1100 by 790 for landscape or 790 by 1100 for portrait. Only the width and
                // height are copied into PageSize.
                if (BoardContext.Current.IsProxyService)
                {
                    
                    PageMediaSize size;
                    if (reportObj.ReportSettings.PageOrientation == Infragistics.Windows.Reporting.PageOrientation.Landscape)
                    {
                        size = new PageMediaSize(
                               PageMediaSizeName.ISOA4Rotated,
                               printDialog.PrintableAreaWidth != 0 ? printDialog.PrintableAreaWidth : 1100,  
                               printDialog.PrintableAreaHeight != 0 ? printDialog.PrintableAreaHeight : 790);
                    }
                    else
                        size = new PageMediaSize(
                                PageMediaSizeName.ISOA4Rotated,
                                printDialog.PrintableAreaWidth != 0? printDialog.PrintableAreaWidth : 790,
                                printDialog.PrintableAreaHeight != 0? printDialog.PrintableAreaHeight : 1100);

                    reportObj.ReportSettings.PageSize = new Size(size.Width.Value, size.Height.Value);
                }
                else
                {
                    try
                    {
                        // A missing screen or a DPI of 0 falls back to 96. Other values are
                        // truncated to int, so 150.7 becomes 150, and they are used for both axes
                        // of the queue's page resolution.
                        int dpiRes = (int)(m_screen == null || m_screen.DPIResolution == 0 ? 96: m_screen.DPIResolution);

                        if (reportObj.ReportSettings.PrintQueue != null && reportObj.ReportSettings.PrintQueue.UserPrintTicket != null)
                            reportObj.ReportSettings.PrintQueue.UserPrintTicket.PageResolution =
                                new PageResolution(dpiRes, dpiRes);

                        // A missing media width or height becomes 0 through GetValueOrDefault.
                        reportObj.ReportSettings.PageSize =
                            new Size(printDialog.PrintTicket.PageMediaSize.Width.GetValueOrDefault(), printDialog.PrintTicket.PageMediaSize.Height.GetValueOrDefault());
                    }
                    catch
                    {
                        BoardMessageBox.Show("Please select a printer", true);
                        ret = false;
                    }
                }
                
                
                
            }
            else
            {
                ret = false;
            }
            return ret;
        }
        #endregion

        #region Preview

        /// <summary>
        /// Generates at most previewPageLimit pages. If the last physical page equals the limit,
        /// the user is told the preview was cut short, which also happens when a report has exactly
        /// that many pages. PrintSections is cleared here, but ObjectsToDispose is not. The window
        /// is modal, and the cursor is reset before it opens so it does not stay as a wait cursor.
        /// </summary>
        private void ShowPreviewDialog(Report reportObj, PrintAction printAction)
        {
            reportObj.ReportSettings.PageRange = new System.Windows.Controls.PageRange(1, previewPageLimit);
            XamReportPreview reportPreview = new XamReportPreview();
            reportPreview.GeneratePreview(reportObj, true, false);
            if (reportObj.PhysicalPageNumber == previewPageLimit)
            {
                BoardMessageBox.Show(string.Format(Localize.Me("The print preview has been limited to {0} pages"), previewPageLimit.ToString()), false);
            }
            reportObj = null;

            PrintSections.Clear();
            RibbonWindow previewDlg = new RibbonWindow();
            previewDlg.IsGlassEnabled = false;
            previewDlg.Width = 800;
            previewDlg.Height = 600;
            previewDlg.Title = Localize.Me("Print Preview");
            previewDlg.ApplicationName = "Board";
            previewDlg.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            previewDlg.ShowInTaskbar = false;
            previewDlg.Content = reportPreview;
            MouseManager.SetToNull();

            // Subscribed only while the modal window is open. The Tag carries the window and the
            // action so the handler can reach both.
            reportPreview.PreviewMouseDown += new MouseButtonEventHandler(previewDlg_PreviewMouseDown);
            reportPreview.Tag = new Tuple<RibbonWindow, PrintAction>(previewDlg, printAction);
            previewDlg.ShowDialog();
            reportPreview.PreviewMouseDown -= new MouseButtonEventHandler(previewDlg_PreviewMouseDown);
        }


        /// <summary>
        /// Takes over the preview's Print button. It finds the clicked Button among the ancestors
        /// of the original source, and for ApplicationCommands.Print it marks the event handled so
        /// the preview's own print does not run. It then closes the window and runs the stored
        /// PrintAction, which prints again through this manager.
        /// </summary>
        private void previewDlg_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            Button pressedButton = BoardClientUtils.TryFindParent<Button>((FrameworkElement)e.OriginalSource);
            if (pressedButton != null && pressedButton.Command != null && pressedButton.Command == ApplicationCommands.Print)
            {

                var preview = (XamReportPreview)sender;
                var tag = (Tuple<RibbonWindow, PrintAction>)preview.Tag;
                var parentWindow = tag.Item1;
                e.Handled = true;
                parentWindow.Close();
                var printAction = tag.Item2;
                printAction.Execute();

            }

        }
        #endregion

        #region Section Creation

        /// <summary>
        /// Used as the fallback when a grid cannot be extracted. The control is printed as is, and
        /// the template depends on whether annotations are printed.
        /// </summary>
        private void AddBoardToolboxControlSection(FrameworkElement ctrl)
        {
            var printSection = new PrintSection(m_screen);
            printSection.control = ctrl;
            if (m_screen != null && m_printAnnotations)
            {
                printSection.contentTemplate = "BoardToolboxControlContentTemplate";
            }
            else
            {
                printSection.contentTemplate = "BoardToolboxControlContentTemplateNoAnnotation";
            }
            PrintSections.Add(printSection);
        }
        /// <summary>
        /// Uses a default title font size of 18.
        /// </summary>
        private void AddGenericControlSection(Visual ctrl, string strAnnotation, string strTitle, bool printAnnotations)
        {
            AddGenericControlSection(ctrl, strAnnotation, strTitle, 18, printAnnotations);

        }
        /// <summary>
        /// Wraps the visual, annotation and title in a GenericControl page with an empty header.
        /// When printAnnotations is false, the annotation is dropped.
        /// </summary>
        private void AddGenericControlSection(Visual ctrl, string strAnnotation, string strTitle, double fontSize, bool printAnnotations)
        {
            if (!printAnnotations)
            {
                strAnnotation = null;
            }
            GenericControl elem = new GenericControl(m_screen == null ? Guid.Empty : m_screen.Guid, ctrl, strAnnotation, strTitle, fontSize);
            var printSection = new PrintSection(m_screen);
            printSection.control = elem;
            printSection.contentTemplate = "GenericControlContentTemplate";
            printSection.headerTemplate = "EmptyHeaderTemplate";
            PrintSections.Add(printSection);

        }

        /// <summary>
        /// Looks in application resources first. On a miss, it merges the reporting Style.xaml
        /// dictionary into the application and looks again. It can still return null if neither has
        /// the name.
        /// </summary>
        private static DataTemplate GetTemplate(string templateName)
        {
            DataTemplate template = Application.Current.TryFindResource(templateName) as DataTemplate;
            if (template == null)
            {
                var res = new ResourceDictionary();
                res.Source = new Uri("pack://application:,,,/BoardClientLibrary;component/Reporting/Styles/Style.xaml", UriKind.RelativeOrAbsolute);

                Application.Current.Resources.MergedDictionaries.Add(res);
                template = Application.Current.TryFindResource(templateName) as DataTemplate;
            }
            return template;
        }

        /// <summary>
        /// Data for one report section. Template names are resolved later by CreateSections.
        /// screenID is Guid.Empty when no screen was given, and then no footer content is set.
        /// </summary>
        private class PrintSection
        {
            public FrameworkElement control;
            public string headerTemplate;
            public string contentTemplate;
            public string headerText;
            public Guid screenID;
            public PrintSection(Screen screen)
            {
                if (screen != null)
                {
                    screenID = screen.Guid;
                }
                else
                {
                    screenID = Guid.Empty;
                }
            }
        }

        /// <summary>
        /// Visits PrintList in order, skipping missing and INotPrintable elements. Elements that
        /// ask for WYSIWYG printing are activated within the generated container structure before
        /// they are captured. It stops at the first false from PrintElement, which only happens
        /// when the preview cap is reached.
        /// </summary>
        private bool GenerateReportCore()
        {
            // Generates container structure for Layout
            var structure = m_screen.GenerateContainerStructure();
            // Activate Widgets listed in Layout before printing
            foreach (Guid id in m_screen.PrintList)
            {
                FrameworkElement element = m_screen.GetElementFromID(id);
                if (element != null && !(element is INotPrintable))
                {
                    if (element is IBoardWYSIWYGPrintingObject && ((IBoardWYSIWYGPrintingObject)element).GetWYSIWYGPrinting())
                    {
                        m_screen.ActivateControl(element, structure);
                    }
                    if (!PrintElement(element))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Adds the sections for one element, chosen by its runtime type name or interface. Rich
        /// text becomes annotation text, web viewers and other visuals become images, pagers print
        /// their description as a title, and data views or grids become grid sections. It returns
        /// false only in preview mode once the section cap is reached.
        /// </summary>
        private bool PrintElement(FrameworkElement element)
        {
            String annotation = null;
            double dpiResolution = 0;

            if (m_screen != null)
            {
                dpiResolution = m_screen.DPIResolution;
            }

            if (element is BoardBaseControl)
            {

                BoardBaseControl bbc = element as BoardBaseControl;
                // annotation stays null for non-BoardBaseControl elements and becomes empty when
                // it is not printed. Later branches treat both values as having no annotation.
                if (m_screen != null && !string.IsNullOrEmpty(bbc.ConfigurationProperties.Annotation) && m_printAnnotations)
                {

                    annotation = bbc.ConfigurationProperties.Annotation;
                }
                else
                {
                    annotation = string.Empty;
                }

            }
            // These controls are matched by type name and read through reflection, so renaming a
            // control type or its property silently changes which branch runs.
            if (element.GetType().Name == "RtfControl")
            {

                var documentProperty = element.GetType().GetProperty("Document");
                if (documentProperty != null)
                {
                    // The document text, after screen substitutions, is passed as the annotation
                    // with an empty title. printAnnotations is true so this text is kept even when
                    // annotations are turned off.
                    AddGenericControlSection(null, BoardClientUtils.ParseSubtitutionString(BoardClientUtils.FromFlowDocToString((FlowDocument)documentProperty.GetValue(element, null)), m_screen), string.Empty, true);

                }

            }
            else if (element.GetType().Name == "WebViewerControl")
            {
                Image img = new Image();
                img.Source = ReportingUtilities.GetImageSourceFromControl(element, m_elaborationType == ElaborationType.PDF, dpiResolution);
                AddGenericControlSection(img, annotation, ReportingUtilities.GetElementTitle(element), 22, true);
            }
            else if (element.GetType().Name == "PagerControl")
            {
                PropertyInfo fullDescriptionProperty = element.GetType().GetProperty("FullDescription");
                if (fullDescriptionProperty != null)
                {
                    AddGenericControlSection(null, null,(String) fullDescriptionProperty.GetValue(element,null), 22, true);
                }
            }
            else if (element.GetType().Name == "DataViewControl" || element is IBoardValueOwner || element is XamDataGrid)
            {
                try
                {
                    String headerText = String.Empty;
                    if (element.Tag is string)
                    {
                        headerText = element.Tag.ToString();
                    }
                    XamDataGrid dataGrid = null;
                    if (element is XamDataGrid)
                    {
                        dataGrid = (XamDataGrid)element;
                        // A non-string Tag gives null here, so the element title is used as the
                        // header.
                        headerText = dataGrid.Tag as String;

                    }
                    else
                    {
                        object wrapper = element.GetType().GetProperty("PrintingGrid").GetValue(element, null);
                        dataGrid = (XamDataGrid)wrapper.GetType().GetProperty("Grid").GetValue(wrapper, null);
                        ObjectsToDispose.Add((IDisposable)wrapper);
                    }


                    var printSection = new PrintSection(m_screen);
                    printSection.control = dataGrid;
                    printSection.headerTemplate = "HeaderTemplate";

                    if (!String.IsNullOrEmpty(headerText))
                    {
                        printSection.headerText = headerText;
                    }
                    else
                    {
                        printSection.headerText = ReportingUtilities.GetElementTitle(element);

                    }

                    // The grid's Tag is replaced by the screen only after the header text has been
                    // read. PrintFrameworkElement restores a string Tag on a XamDataGrid
                    // afterwards.
                    dataGrid.Tag = m_screen;
                    PrintSections.Add(printSection);
                    
                    // The annotation gets its own section only if it parses and its runs contain
                    // some text. An annotation with formatting but no text adds nothing, and a
                    // parse failure clears it.
                    string xamlText = string.Empty;
                    if (!string.IsNullOrEmpty(annotation))
                    {
                        try
                        {
                            var section = (Section)ReportingUtilities.LoadAnnotation(annotation);
                            List<Run> list = new List<Run>();
                            FlowDocumentUtils.ParseBlocks(list, section.Blocks);

                            foreach (Run run in list)
                                xamlText += run.Text;
                        }
                        catch
                        {
                            annotation = null;
                        }
                    }

                    if (m_screen != null && m_printAnnotations && !string.IsNullOrEmpty(annotation) && xamlText.Length > 0)
                    {
                        this.AddGenericControlSection(null, annotation, ReportingUtilities.GetElementTitle(element), m_printAnnotations);
                    }
                }
                catch
                {
                    AddBoardToolboxControlSection(element);
                }
            }
            else
            {
                // Any other element is rasterised. Page designers always pass true as the
                // rendering flag, and other elements pass true for PDF output or preview. The
                // Viewbox is capped at the image's own size so it can shrink but never grows past
                // it.
                var img = new Image();
                ImageSource src;
                if (element is IBoardPageDesigner)
                {
                    src = ReportingUtilities.GetImageSourceFromControl(element, true, dpiResolution);
                }
                else
                {
                    src = ReportingUtilities.GetImageSourceFromControl(element, m_elaborationType == ElaborationType.PDF || m_preview, dpiResolution);
                }
                img.Source = src;
                AddGenericControlSection(new Viewbox() { Child = img, MaxHeight = img.Source.Height, MaxWidth = img.Source.Width }, annotation, ReportingUtilities.GetElementTitle(element), 22, true);
            }
            RearrangeScreenObjects();
            // For example, in preview with a cover page and four widgets, the count reaches 5
            // after the fourth widget and collection stops.
            if (m_preview && m_PrintSections.Count >= previewPageLimit)
            {
                return false;
            }
            return true;
        }
        #endregion

        #region Print Capsule

        /// <summary>
        /// Starts the event chain for one screen: navigate, wait for LayoutUpdated, then
        /// AttachHandlersAndRefresh, then DesignerRendered, and finally screenReadyForPrinting,
        /// which moves on to the next screen.
        /// </summary>
        private void ExecuteAndPrintScreenAsync(Capsule capsule, Guid scrID)
        {
            WorkspaceCommands.GoToScreen.Execute(scrID, Application.Current.MainWindow);
            m_screen = BoardContext.Current.CurrentScreen;
            ((FrameworkElement)m_screen.PageDesigner).LayoutUpdated += new EventHandler(PrintManagerInfragistics_LayoutUpdated);
            ((FrameworkElement)m_screen.PageDesigner).UpdateLayout();
        }
        /// <summary>
        /// Unsubscribes first so the preparation runs only once per screen.
        /// </summary>
        void PrintManagerInfragistics_LayoutUpdated(object sender, EventArgs e)
        {
            ((FrameworkElement)m_screen.PageDesigner).LayoutUpdated -= PrintManagerInfragistics_LayoutUpdated;
            AttachHandlersAndRefresh();
        }
        private void AttachHandlersAndRefresh()
        {            
            m_screen.PageDesigner.PrepareForPrinting();
            m_screen.PageDesigner.PrepareForPrinting();
            m_screen.PageDesigner.MarkAllLayoutsAsNotRendered();
            // DesignerRendered is subscribed before the refresh so the render it triggers is not
            // missed.
            m_screen.PageDesigner.DesignerRendered += this.screenReadyForPrinting;
            m_screen.PageDesigner.InitializeChildrenForDesignerRenderedNotification();
            WorkspaceCommands.RefreshScreen.Execute(m_screen.Guid, BoardContext.Current.MainWindow);
        }
        /// <summary>
        /// Adds the whole page designer root of the current screen as one element. The report is
        /// built and printed only when this is the last screen, so one report holds every screen's
        /// sections. If the current screen's name is not in the list, an error is shown and the
        /// chain stops. Otherwise the next name in order is printed.
        /// </summary>
        protected void screenReadyForPrinting(object sender, EventArgs e)
        {
            try
            {
                m_screen.PageDesigner.DesignerRendered -= this.screenReadyForPrinting;
                MouseManager.SetWait();

                Utils.InitializeScreenForImageGeneration(m_screen);

                var root = (FrameworkElement)((FrameworkElement)m_screen.PageDesigner).Parent;
                if (root != null)
                    PrintElement(root);
                if (m_sortedScreenList.Count == 1)
                {
                    Report report = null;
                    InitializeReportObject(ref report);
                    try
                    {
                        report.Print(false, true);
                    }
                    catch (PrintSystemException)
                    {
                        BoardMessageBox.Show(PrintErrorMessage);
                    }
                }
                if (!m_sortedScreenList.Remove(m_screen.ScreenName))
                {
                    throw new BoardClientException(Localize.Me("Error"));
                }

                if (m_sortedScreenList.Count > 0)
                {
                    ExecuteAndPrintScreenAsync(m_capsule, m_sortedScreenList.ElementAt(0).Value);
                }
            }
            catch (Exception ex)
            {
                MouseManager.SetToNull();
                BoardMessageBox.Show(ex.Message);
            }

        }
        /// <summary>
        /// Fills the sorted list and starts the chain with the first name. Duplicate screen names
        /// make SortedDictionary.Add throw, and an empty screen list makes ElementAt(0) throw. The
        /// cursor is reset as soon as the chain starts, and screenReadyForPrinting sets it to wait
        /// again.
        /// </summary>
        public void PrintCapsule(BoardSharedStructures.Capsule capsule)
        {
            BoardMessageBox.Show("temporaneamente messo nella BoardPrintDialog.cs al posto dell'export xps");

            m_capsule = capsule;
            try
            {
                MouseManager.SetWait();
                m_sortedScreenList = new SortedDictionary<string, Guid>();
                foreach (string screenName in capsule.ScreenList.Values)
                {
                    m_sortedScreenList.Add(screenName, capsule.ScreenList.GetKey(screenName));
                }
                ExecuteAndPrintScreenAsync(capsule, m_sortedScreenList.ElementAt(0).Value);
            }
            finally
            {
                MouseManager.SetToNull();
            }
        }
        #endregion Print Capsule

        /// <summary>
        /// Prints or previews a single element. When no screen is set, the owning screen is found
        /// from the element. When printer settings succeed, it prints without a dialog and shows
        /// PrintErrorMessage on print system errors. When they fail, it prints with the dialog. The
        /// finally block restores a string Tag on grids and tells toolbox controls that printing
        /// has ended.
        /// </summary>
        public void PrintFrameworkElement(FrameworkElement element, bool preview)
        {
            object originalTag = null;
            try
            {
                MouseManager.SetWait();

                // An existing screen is kept. A toolbox control's owner is used only if that
                // screen still exists.
                if (element != null && m_screen == null)
                {
                    if (element is IBoardPageDesigner)
                    {
                        m_screen = ((IBoardPageDesigner)element).OwnerScreen;
                    }
                    else if (element is IBoardToolboxControl)
                    {
                        Guid screenID = ((IBoardToolboxControl)element).OwnerScreen;
                        if (screenID != Guid.Empty && BoardContext.Current.DoesTheScreenExist(screenID))
                        {
                            m_screen = BoardContext.Current.GetScreen(screenID);
                        }
                    }
                }

                if (element.Tag is string)
                {
                    originalTag = element.Tag;
                }
                if (element is IBoardToolboxControl)
                {
                    ((IBoardToolboxControl)element).PrepareForPrinting();
                }
                PrintElement(element);

                
                Report reportObj = null;
                bool result = InitializeReportObject(ref reportObj);
                if (result)
                {
                    if (preview)
                    {
                        ShowPreviewDialog(reportObj, new PrintElementAction()
                        {
                            PrintManager = this,
                            Element = element
                        });
                    }
                    else
                    {
                        try
                        {
                            reportObj.Print(false, true);
                        }
                        catch (PrintSystemException)
                        {
                            BoardMessageBox.Show(PrintErrorMessage);
                        }
                    }
                }
                else
                {
                    if (preview)
                    {
                        ShowPreviewDialog(reportObj, new PrintElementAction()
                        {
                            PrintManager = this,
                            Element = element
                        });
                    }
                    else
                    {
                        reportObj.Print(true, true);
                    }
                }
               
            }
            finally
            {
                MouseManager.SetToNull();

                if (element is XamDataGrid)
                {
                    element.Tag = originalTag;
                }
                if (element is IBoardToolboxControl)
                {
                    ((IBoardToolboxControl)element).PrintingCompleted();
                }
            }

        }

        /// <summary>
        /// The base class gets the collection step, and its false result means the preview cap was
        /// reached.
        /// </summary>
        protected override bool GenerateCore()
        {
            return GenerateReportCore();
        }

        protected override void CloseApplication()
        {
        }

        /// <summary>
        /// While broadcasting, it only reports completion. Otherwise it waits until the dispatcher
        /// is idle before building and dispatching the report.
        /// </summary>
        protected override void CompletedOperation()
        {
            if (isBroadCasting)
            {
                NotifyCompletedOperation(BoardMessageBoxImageEnum.Information);
            }
            else
            {
                Application.Current.Dispatcher.Hooks.DispatcherInactive += Hooks_DispatcherInactive;
            }
        }
        void Hooks_DispatcherInactive(object sender, EventArgs e)
        {
            Application.Current.Dispatcher.Hooks.DispatcherInactive -= Hooks_DispatcherInactive;
            ExecutePrintingOperation();
        }
        /// <summary>
        /// Builds the report and writes it to the given path. For Print output nothing is written.
        /// For PDF an empty path opens a save dialog.
        /// </summary>
        private void ExecuteExportOperation(string path)
        {
            try
            {
                Report reportObj = null;
                InitializeReportObject(ref reportObj);

                if (m_elaborationType == ElaborationType.XPS)
                {
                    reportObj.Export(OutputFormat.XPS, path);

                }
                else if (m_elaborationType == ElaborationType.PDF)
                {
                    ExecuteExportPDF(reportObj, path);
                }
            }
            finally
            {
                MouseManager.SetToNull();
            }
        }

        /// <summary>
        /// Follows the same dispatch as the non-paged branch of Print, but reports the outcome
        /// through NotifyCompletedOperation: Information on success and Error for any exception.
        /// </summary>
        private void ExecutePrintingOperation()
        {
            try
            {
                Report reportObj = null;
                bool result = InitializeReportObject(ref reportObj);
                if (m_preview)
                {
                    ShowPreviewDialog(reportObj, new PrintScreenAction() { PrintManager = this });
                }
                else
                {
                    if (m_elaborationType == ElaborationType.Print)
                    {
                        reportObj.Print(!result, true);
                    }
                    else if (m_elaborationType == ElaborationType.XPS)
                    {
                        this.ExecuteExport(reportObj);
                    }
                    else if (m_elaborationType == ElaborationType.PDF)
                    {
                        ExecuteExportPDF(reportObj, m_screen.SavePDFFilePath);
                    }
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

        public void Dispose()
        {
        }
        #endregion Methods
    }
}
