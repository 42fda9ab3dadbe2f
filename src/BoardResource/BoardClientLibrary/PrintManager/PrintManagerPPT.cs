/*
 * Drives PowerPoint through COM automation, either to build a new presentation from a screen's
 * printable elements or to refresh, print and save an existing one through a PowerPoint add-in.
 * Print gets an instance through NewPPTFile and StartPPTInstance, may add a cover slide, then
 * either starts pager printing or fills slides in GeneratePPTCore, saves to FileCreationPath and
 * closes. The fields hold the shared application, presentation and slide objects, plus the id of
 * the POWERPNT process that appeared when the instance was created; EndPPTProcess kills that
 * process after Quit whenever the instance was not left visible. Annotations and rich text reach
 * slides through the clipboard by way of a scratch RichTextBox, so the clipboard is cleared when
 * work starts and when PowerPoint is closed. The overrides of NewFile, GenerateCore, SaveFile,
 * CompletedOperation and CloseApplication let PrintManagerBase repeat these steps for pager
 * printing.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Reflection;
using Microsoft.Office.Interop.PowerPoint;
using System.IO;
using BoardBaseClasses;
using BoardSharedStructures;


namespace BoardClientLibrary
{
    public class PrintManagerPPT : PrintManagerBase, IDisposable
    {
        /// <summary>
        /// Template applied to each new presentation; NewPPTFile sets it to empty when the file
        /// does not exist, so ApplyTemplate is then skipped.
        /// </summary>
        private string                          m_templatePath;
        /// <summary>
        /// Application object that ClosePPT and EndPPTProcess act on; while it is null, ClosePPT
        /// leaves PowerPoint alone.
        /// </summary>
        private object                          m_pptInstance;
        /// <summary>
        /// When true, ClosePPT leaves PowerPoint running for the user; when false, the instance is
        /// quit and its process is killed.
        /// </summary>
        private bool                            m_isPPTVisible;

        /// <summary>
        /// Scratch editor whose cut content carries formatted annotations to the clipboard;
        /// NewPPTFile creates it, so it is null before the first Print.
        /// </summary>
        System.Windows.Controls.RichTextBox    m_rtfEditor = null;

        private Microsoft.Office.Interop.PowerPoint.Application     m_objApp ;
        private Presentations                                       m_objPresSet;
        private Presentation                                        m_objPres;
        private Slides                                              m_objSlides;
        /// <summary>
        /// Id of the POWERPNT process that StartPPTInstance saw appear; it stays -1 when none
        /// appeared, and only a positive id is killed.
        /// </summary>
        private int                                                 m_process2Kill;
        /// <summary>
        /// Ids of the POWERPNT processes running before CreateInstance, used to pick out the new
        /// one.
        /// </summary>
        private System.Collections.ArrayList                        m_processesList = new System.Collections.ArrayList();

        /// <summary>
        /// Only stores its arguments; PowerPoint is not started until Print or RefreshDocument
        /// runs.
        /// </summary>
        public PrintManagerPPT(Screen screen, Procedures.Action.ISyncronizedAction action)
        {
            m_action = action;
            m_screen = screen;
        }

        /// <summary>
        /// Opens an existing presentation in a new instance, lets the BoardPowerPointAddIn refresh
        /// it with the given filters for the selected host, then prints and/or saves it;
        /// m_isPPTVisible is false, so the finally block always quits the instance, even though its
        /// window is shown minimized.
        /// </summary>
        public void RefreshDocument(string path, ClientFilters filters, bool printFile, bool saveFile)
        {
            try
            {
                BoardUtilities.MouseManager.SetWait();

                m_isPPTVisible = false;
                StartPPTInstance();
                m_pptInstance = m_objApp;
                m_objApp.Visible = Microsoft.Office.Core.MsoTriState.msoTrue;
                m_objApp.WindowState = Microsoft.Office.Interop.PowerPoint.PpWindowState.ppWindowMinimized;
                // Opens the file read-write, not as untitled, and with a window.
                Microsoft.Office.Interop.PowerPoint.Presentation presentation = m_objApp.Presentations.Open(path, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoTrue);

                Microsoft.Office.Core.COMAddIns addIns = m_objApp.COMAddIns;
                Microsoft.Office.Core.COMAddIn addIn = addIns.Item("BoardPowerPointAddIn");

                if (addIn == null)
                    throw new BoardSharedStructures.BoardClientException(BoardUtilities.Globalization.Localize.Me("Cannot find the BoardPowerPointAddIn. Check if it is correclty installed"));

                dynamic oAddInObj = addIn.Object;

                // The host falls back to Title when Host is null; the user name and password are
                // passed as null when they are empty or when the host does not provide a password.
                oAddInObj.Connect(BoardContext.Current.SelectedHost.Host != null ? BoardContext.Current.SelectedHost.Host : BoardContext.Current.SelectedHost.Title, BoardContext.Current.SelectedHost.BasePort,
                                    BoardContext.Current.SelectedHost.Username == string.Empty || !BoardContext.Current.SelectedHost.ProvidesPassword ? null : BoardContext.Current.SelectedHost.Username,
                                    BoardContext.Current.SelectedHost.GetPassword() == string.Empty || !BoardContext.Current.SelectedHost.ProvidesPassword ? null : BoardContext.Current.SelectedHost.GetPassword(),
                                    BoardContext.Current.SelectedHost.UseSSL, BoardContext.Current.SelectedHost.UseWinEncryption);

                oAddInObj.RefreshSTA(filters);
                // Printing in the foreground makes PrintOut finish before Save and ClosePPT quit
                // the application.
                presentation.PrintOptions.PrintInBackground = Microsoft.Office.Core.MsoTriState.msoFalse;
                try
                {
                    // Any failure while printing is reported as a BoardClientException carrying
                    // PrintErrorMessage instead of the COM error.
                    if (printFile)
                        presentation.PrintOut(-1, -1, "", 0);
                }
                catch
                {
                    throw new BoardSharedStructures.BoardClientException(PrintErrorMessage);
                }
                if (saveFile)
                    presentation.Save();
            }
            finally
            {
                // Runs on success and on failure alike, so the hidden instance is quit and its
                // process ended either way.
                ClosePPT();
                BoardUtilities.MouseManager.SetToNull();
            }
        }

        /// <summary>
        /// Chooses the file extension from the detected PowerPoint version: for example Office2010
        /// gives ".pptx", Office2003 gives ".ppt", and any other version gives an empty string.
        /// </summary>
        public override string GetExtension()
        {
            BoardUtilities.OfficeVersion ver = ReportingUtilities.FindOfficeVersion(BoardUtilities.OfficeApplication.Powerpoint);
            if (ver == BoardUtilities.OfficeVersion.Office2007 || ver == BoardUtilities.OfficeVersion.Office2010)
                return ".pptx";
            else if (ver == BoardUtilities.OfficeVersion.Office2003)
                return ".ppt";
            else
                return string.Empty;
        }

        /// <summary>
        /// Returns false when the base refuses or when an exception is shown in a message box.
        /// Returns true right after pager printing starts, leaving the presentation open for the
        /// base to continue, or else after the slides are generated, saved and closed.
        /// </summary>
        public override bool Print()
        {
            if (!base.Print())
                return false;

            BoardUtilities.MouseManager.SetWait();

            try
            {
                NewPPTFile();

                // A cover slide is added only when the screen has a name and PrintCoverPage is
                // set.
                if (!string.IsNullOrEmpty(m_screen.ScreenName) && m_screen.PrintCoverPage)
                {
                    // Count + 1 appends the slide after any existing ones, here using the title
                    // layout.
                    Microsoft.Office.Interop.PowerPoint.Slide firstSlide = m_objSlides.Add(m_objSlides.Count + 1, PpSlideLayout.ppLayoutTitle);
                    firstSlide.Shapes.Title.TextFrame.TextRange.Text = m_screen.ScreenName;

                    //add the screen annotation in the title slide
                    if (!string.IsNullOrEmpty(m_screen.PageDesigner.ConfigurationProperties.Annotation) && m_screen.PrintAnnotations)
                    {
                        firstSlide.Shapes.Title.TextFrame.TextRange.Text = m_screen.ScreenName;
                        try
                        {
                            // The annotation is loaded into the scratch editor and cut, so the
                            // paste below keeps its formatting; if loading or pasting fails, the
                            // raw annotation string is written as plain text instead.
                            System.Windows.Documents.Section section = (System.Windows.Documents.Section)ReportingUtilities.LoadAnnotation(m_screen.PageDesigner.ConfigurationProperties.Annotation);
                            m_rtfEditor.Document = new System.Windows.Documents.FlowDocument(section);
                            m_rtfEditor.SelectAll();
                            m_rtfEditor.Cut();

                            // The second shape of a notes page is the notes text placeholder in
                            // the default notes layout.
                            firstSlide.NotesPage.Shapes[2].TextFrame.TextRange.Paste();
                        }
                        catch
                        {
                            firstSlide.NotesPage.Shapes[2].TextFrame.TextRange.Text = m_screen.PageDesigner.ConfigurationProperties.Annotation;
                        }
                    }
                }

                // A pager is looked up only when the screen has a selected pager id.
                if (m_screen.SelectedPager != Guid.Empty)
                    m_pager = FindPagerForPagination();
                else
                    m_pager = null;

                if (m_pager != null)//screen has a pager: Call the StartPrinting() method on the pager
                {
                    StartPagerPrinting();
                    return true;
                }

                // The finally block closes PowerPoint and notifies the action even when generation
                // or saving throws; the exception still reaches the outer catch and is shown to
                // the user.
                try
                {
                    GeneratePPTCore();
                    if (!string.IsNullOrEmpty(FileCreationPath))
                        SavePPTDocument();
                }
                finally
                {
                    ClosePPT();
                    NotifyProcedureActionCompleted();
                }

                // Clearing the reference makes the next NewPPTFile start a new instance; an
                // instance left visible keeps running for the user.
                m_objApp = null;
            }
            catch (Exception ex)
            {
                // The cursor is also reset in the finally block; both calls only return it to
                // normal.
                BoardUtilities.MouseManager.SetToNull();
                BoardUtilities.BoardMessageBox.Show(ex.Message);
                return false;
            }
            finally
            {
                BoardUtilities.MouseManager.SetToNull();
            }
            return true;

        }

        // Create a new ppt file.
        private void NewPPTFile()
        {
            // Old clipboard content is cleared first, since annotations and rich text pass through
            // the clipboard.
            System.Windows.Clipboard.Clear();
            if (m_objApp == null)
            {
                GC.Collect();
                m_templatePath = m_screen.SaveTemplatePPTFilePath;
                FileCreationPath = m_screen.SavePPTFilePath;

                if (!string.IsNullOrEmpty(m_templatePath) && !File.Exists(m_templatePath))
                    m_templatePath = string.Empty;

                m_pptInstance = null;
                // This initial value is always replaced by one of the branches below.
                m_isPPTVisible = true;

                if (!m_isBroadCasting)
                {
                    if (string.IsNullOrEmpty(FileCreationPath))
                        m_isPPTVisible = true;
                    else
                        m_isPPTVisible = false;
                }
                else
                {
                    m_isPPTVisible = false;
                }

                m_process2Kill = -1;
                StartPPTInstance();
            }

            m_rtfEditor = new System.Windows.Controls.RichTextBox();

            m_pptInstance = m_objApp;

            if (m_isPPTVisible)
                m_objApp.Visible = Microsoft.Office.Core.MsoTriState.msoTrue;

            m_objPresSet = m_objApp.Presentations;
            //create a new presentation
            m_objPres = m_objPresSet.Add(Microsoft.Office.Core.MsoTriState.msoCTrue);
            // The template is applied after the presentation is added, so its design covers every
            // slide added later.
            if (!string.IsNullOrEmpty(m_templatePath)) //if it exists a model presentation, apply it
                m_objPres.ApplyTemplate(m_templatePath);
            //get the slides in the presentation
            m_objSlides = m_objPres.Slides;
        }

        // Start a new ppt instance.
        private void StartPPTInstance()
        {
            m_process2Kill = -1;
            m_processesList.Clear();
            //get the list of the current PowerPoint processes
            foreach (System.Diagnostics.Process proc in System.Diagnostics.Process.GetProcessesByName("POWERPNT"))
                m_processesList.Add(proc.Id);

            m_objApp = (Microsoft.Office.Interop.PowerPoint.Application)System.Activator.CreateInstance(
            System.Runtime.InteropServices.Marshal.GetTypeFromCLSID(new Guid("91493441-5A91-11CF-8700-00AA0060263B")));

            //get the id of the new PowerPoint process
            foreach (System.Diagnostics.Process proc in System.Diagnostics.Process.GetProcessesByName("POWERPNT"))
            {
                if (!m_processesList.Contains(proc.Id))
                    m_process2Kill = proc.Id;
            }
        }

        /// <summary>
        /// SavePPTDocument does nothing without a path; the presentation is closed afterwards in
        /// every case, before the base continues.
        /// </summary>
        protected override void SaveFile(SaveCompletedDelegate callback, object callbackParameter)
        {
            SavePPTDocument();

            if (m_objPres != null)
                m_objPres.Close();

            base.SaveFile(callback, callbackParameter);
        }

        protected override void NewFile()
        {
            NewPPTFile();
        }

        // Insert the selected objects in the ppt file.
        private void GeneratePPTCore()
        {
            foreach (Guid eltID in m_screen.PrintList)
            {
                FrameworkElement objToPrint = m_screen.GetElementFromID(eltID);
                if (objToPrint is BoardUtilities.INotPrintable || objToPrint == null)
                    continue;

                Microsoft.Office.Interop.PowerPoint.Slide newSlide = m_objSlides.Add(m_objSlides.Count + 1, PpSlideLayout.ppLayoutObject);
                string slideTitle = "";

                if (objToPrint is BoardBaseControl)
                {
                    PropertyInfo prop = objToPrint.GetType().GetProperty("Layout");
                    if (prop != null)
                    {
                        Layout objLayout = (Layout)prop.GetValue(objToPrint, null);
                    }
                    slideTitle = ReportingUtilities.GetElementTitle(objToPrint);
                    newSlide.Shapes.Title.TextFrame.TextRange.Text = slideTitle;

                    //add the annotations in the slide
                    BoardBaseControl bControl = objToPrint as BoardBaseControl;

                    if (!string.IsNullOrEmpty(bControl.ConfigurationProperties.Annotation) && m_screen.PrintAnnotations)
                    {
                        try
                        {
                            System.Windows.Documents.Section section = (System.Windows.Documents.Section)ReportingUtilities.LoadAnnotation(bControl.ConfigurationProperties.Annotation);
                            m_rtfEditor.Document = new System.Windows.Documents.FlowDocument(section);
                            m_rtfEditor.SelectAll();
                            m_rtfEditor.Cut();

                            newSlide.NotesPage.Shapes[2].TextFrame.TextRange.Paste();
                        }
                        catch
                        {
                            newSlide.NotesPage.Shapes[2].TextFrame.TextRange.Text = bControl.ConfigurationProperties.Annotation;
                        }
                    }


                    // For a pager, the slide becomes a title slide, and FullDescription replaces
                    // the title set above.
                    if (objToPrint.GetType().Name == "PagerControl")
                    {
                        PropertyInfo pagerTitle = objToPrint.GetType().GetProperty("FullDescription");
                        if (pagerTitle != null)
                        {
                            newSlide.Layout = PpSlideLayout.ppLayoutTitle;
                            newSlide.Shapes.Title.TextFrame.TextRange.Text = (string)pagerTitle.GetValue(objToPrint, null);
                        }
                    }
                    else if (objToPrint.GetType().Name == "RtfControl")
                    {
                        // The control's own editor content is copied through the clipboard into
                        // the body placeholder; the scratch editor is then replaced, so a later
                        // annotation Cut cannot take content from the control's editor.
                        PropertyInfo docEditor = objToPrint.GetType().GetProperty("Editor");
                        if (docEditor != null)
                        {
                            newSlide.Layout = PpSlideLayout.ppLayoutText;
                            m_rtfEditor = (RichTextBox)docEditor.GetValue(objToPrint, null);
                            m_rtfEditor.SelectAll();
                            m_rtfEditor.Copy();
                            newSlide.Shapes[2].TextFrame.TextRange.Paste();
                            m_rtfEditor = new System.Windows.Controls.RichTextBox();
                            System.Windows.Clipboard.Clear();
                        }
                    }

                    //Insert an image for the selected control
                    else if (objToPrint.GetType().Name == "DataViewControl" || objToPrint is IBoardValueOwner || objToPrint.GetType().Name == "ChartControl" || objToPrint.GetType().Name == "CockpitControl" || objToPrint.GetType().Name == "BubbleChart3DControl" || objToPrint.GetType().Name == "NewChartControl" || objToPrint.GetType().Name == "HeatmapControl" || objToPrint.GetType().Name == "TreemapControl")
                    {
                        // Each element is arranged at its current actual size before capture; the
                        // listed data controls also pass their XAML to InsertImageInSlide, while
                        // the other controls pass null.
                        objToPrint.Arrange(new Rect(0, 0, objToPrint.ActualWidth, objToPrint.ActualHeight));
                        BitmapSource src = ReportingUtilities.GetImageSourceFromControl(objToPrint, true);
                        BoardClientLibrary.BoardClientUtils.InsertImageInSlide(newSlide, src, System.Windows.Markup.XamlWriter.Save(objToPrint), Double.NaN, Double.NaN);
                    }
                    else
                    {
                        objToPrint.Arrange(new Rect(0, 0, objToPrint.ActualWidth, objToPrint.ActualHeight));
                        BitmapSource src = ReportingUtilities.GetImageSourceFromControl(objToPrint, true);
                        BoardClientLibrary.BoardClientUtils.InsertImageInSlide(newSlide, src, null, Double.NaN, Double.NaN);
                    }
                }
            }

            // Writes the screen's filters, as returned by ManageFilters, into the finished
            // presentation.
            ReportingUtilities.SetPowerPointClientFilters(m_objPres, ManageFilters(m_screen), false);
        }


        // Save the ppt file.
        private void SavePPTDocument()
        {
            // Saving is skipped without a path; otherwise the file is saved in the default format
            // without embedding TrueType fonts.
            if (string.IsNullOrEmpty(FileCreationPath))
                return;
            m_objPres.SaveAs(FileCreationPath, PpSaveAsFileType.ppSaveAsDefault, Microsoft.Office.Core.MsoTriState.msoFalse);
        }

        // Close the ppt file and all the resurces used.
        private void ClosePPT()
        {
            // Clears the clipboard used for slide content and calls RearrangeScreenObjects;
            // PowerPoint is ended only when an instance is held and was not made visible.
            System.Windows.Clipboard.Clear();
            RearrangeScreenObjects();
            if (m_pptInstance != null)
            {
                if (!m_isPPTVisible)
                {
                    EndPPTProcess();
                }
            }
        }


        /// <summary>
        /// Closes the presentation and asks PowerPoint to quit, ignoring any errors, then kills the
        /// tracked process when its id is positive, ignoring errors again, and finally drops every
        /// COM reference.
        /// </summary>
        private void EndPPTProcess()
        {
            if (m_objPres != null)
                m_objPres.Close();
            m_objPres = null;
            try
            {
                ((Microsoft.Office.Interop.PowerPoint.Application)m_pptInstance).Quit();
            }
            catch
            {
            }

            m_pptInstance = null;

            if (m_process2Kill > 0)
            {
                try
                {
                    System.Diagnostics.Process pr = System.Diagnostics.Process.GetProcessById(m_process2Kill);
                    pr.Kill();
                }

                catch
                {
                }
            }
            CleanEnvironment();
        }

        // Clean all the allocated objects.
        private void CleanEnvironment()
        {
            // Drops every COM reference held in fields and forces a collection, so the runtime
            // wrappers become eligible for cleanup.
            m_objSlides = null;
            m_objPres = null;
            m_objPresSet = null;
            m_pptInstance = null;
            m_objApp = null;
            GC.Collect();
        }

        /// <summary>
        /// Always reports success; any failure in generation reaches the caller as an exception.
        /// </summary>
        protected override bool GenerateCore()
        {
            GeneratePPTCore();
            return true;
        }

        protected override void CloseApplication()
        {
            ClosePPT();
        }

        /// <summary>
        /// Saves when a local path is set; success gives an information notice and a failed save
        /// gives a warning, and PowerPoint is closed either way.
        /// </summary>
        protected override void CompletedOperation()
        {
            try
            {
                //save the  file if a local folder was defined
                if (!string.IsNullOrEmpty(FileCreationPath))
                    SavePPTDocument();
                NotifyCompletedOperation(BoardMessageBoxImageEnum.Information);
            }
            catch
            {
                NotifyCompletedOperation(BoardMessageBoxImageEnum.Warning);
                
            }
            finally
            {
                CloseApplication();
            }
        }
        /// <summary>
        /// Releases nothing; PowerPoint is released through ClosePPT, not through Dispose.
        /// </summary>
        public void Dispose()
        {

        }
    }
}
