/*
 * Produces and refreshes Word documents by automating Word through COM. On the direct path,
 * GenerateWordCore writes each element of the screen's print list into m_doc at the running range
 * m_range, separating elements with page breaks, and then applies the client filters. The document
 * can then be saved to FileCreationPath, and it is printed when the screen asks for automatic
 * printing and no broadcast is running. RefreshDocument instead opens an existing document and has
 * the BoardWordAddIn reconnect and refresh it. StartWordInstance records which WINWORD process it
 * created. CloseWord, through EndWordProcess, closes the document, waits for background work,
 * quits Word, kills that process and clears the shared fields, so Word must be started again
 * before further use.
 */
namespace BoardClientLibrary
{
    using System;
    using System.Collections;

    using System.Diagnostics;
    using System.Windows.Controls;

    using System.Threading;
    using System.Windows;

    using Word = Microsoft.Office.Interop.Word;

    public partial class PrintManagerWord : PrintManagerBase, IDisposable
    {
        /// <summary>
        /// Supplied by the constructor; GetExtension looks the version up again instead of reading
        /// this field.
        /// </summary>
        private BoardUtilities.OfficeVersion m_officeVersion;
        /// <summary>
        /// Id of the WINWORD process that appeared when StartWordInstance created Word, or -1 when
        /// none was identified; EndWordProcess kills it only when positive.
        /// </summary>
        private Int32 m_process2Kill;
        /// <summary>
        /// Becomes true after the first element is written, so every later element in
        /// GenerateWordCore starts after a page break; nothing here resets it.
        /// </summary>
        private bool m_firstPageGenerated = false;
        private Object m_word;
        /// <summary>
        /// Ids of WINWORD processes already running before StartWordInstance creates Word, used to
        /// tell the new process apart.
        /// </summary>
        private ArrayList m_processesList = new ArrayList();
        private RichTextBox m_rtfEditor = new RichTextBox();
        /// <summary>
        /// When true, CloseWord leaves Word running instead of ending it.
        /// </summary>
        private bool m_isWordVisible = false;
        private Word.Document m_doc;
        /// <summary>
        /// Insertion point for generated content; it is collapsed to its end before each element is
        /// written.
        /// </summary>
        private Word.Range m_range;
        private string m_templatePath;

        public PrintManagerWord(BoardSharedStructures.Screen screen, BoardUtilities.OfficeVersion officeVersion, Procedures.Action.ISyncronizedAction action)
        {
            m_action = action;
            m_screen = screen;
            m_officeVersion = officeVersion;
        }

        /// <summary>
        /// Opens the document at path in a hidden Word started by StartWordInstance, lets the
        /// BoardWordAddIn reload its data with filters, then optionally prints and saves. The
        /// finally block always calls CloseWord, and when EndWordProcess runs it quits Word with
        /// wdDoNotSaveChanges, so nothing is saved when saveFile is false.
        /// </summary>
        public void RefreshDocument(String path, BoardSharedStructures.ClientFilters filters, Boolean printFile, Boolean saveFile)
        {
            try
            {
                BoardUtilities.MouseManager.SetWait();
                StartWordInstance();
                ((Word.Application)m_word).Visible = false;
                Word.Documents wordDocs = ((Word.Application)m_word).Documents;
                Word.Document doc = wordDocs.Open(path);

                Microsoft.Office.Core.COMAddIns addIns = ((Word.Application)m_word).COMAddIns;
                Microsoft.Office.Core.COMAddIn addIn;
                object addInObject, background;
                addIn = addIns.Item("BoardWordAddIn");

                // A missing add-in ends the refresh with a localized client exception, and
                // CloseWord still runs.
                if (addIn == null)
                {
                    throw new BoardSharedStructures.BoardClientException(BoardUtilities.Globalization.Localize.Me("Cannot find the BoardWordAddIn. Check if it is correclty installed"));
                }

                addInObject = addIn.Object;
                dynamic addInInstance = addInObject;

                // Host falls back to Title when null; username and password are each sent as null
                // when empty or when the host does not provide a password.
                addInInstance.Connect(BoardBaseClasses.BoardContext.Current.SelectedHost.Host == null ? BoardBaseClasses.BoardContext.Current.SelectedHost.Title : BoardBaseClasses.BoardContext.Current.SelectedHost.Host, BoardBaseClasses.BoardContext.Current.SelectedHost.BasePort, ((BoardBaseClasses.BoardContext.Current.SelectedHost.Username == string.Empty) || (!BoardBaseClasses.BoardContext.Current.SelectedHost.ProvidesPassword) ? null : BoardBaseClasses.BoardContext.Current.SelectedHost.Username), ((BoardBaseClasses.BoardContext.Current.SelectedHost.GetPassword() == string.Empty) || (!BoardBaseClasses.BoardContext.Current.SelectedHost.ProvidesPassword) ? null : BoardBaseClasses.BoardContext.Current.SelectedHost.GetPassword()), BoardBaseClasses.BoardContext.Current.SelectedHost.UseSSL, BoardBaseClasses.BoardContext.Current.SelectedHost.UseWinEncryption);
                addInInstance.RefreshSTA(filters);

                // Background false makes PrintOut finish printing before returning, so CloseWord
                // does not quit Word in the middle of the job.
                background = false;
                try
                {
                    if (printFile)
                    {
                        doc.PrintOut(ref background);
                    }
                }
                catch
                {
                    // Any printing failure is replaced by a BoardClientException carrying
                    // PrintErrorMessage.
                    throw new BoardSharedStructures.BoardClientException(PrintErrorMessage);
                }

                if (saveFile)
                {
                    doc.Save();
                }
            }
            finally
            {
                CloseWord();
                BoardUtilities.MouseManager.SetToNull();
            }
        }

        /// <summary>
        /// Word12 and Word14 give .docx, Word11 gives .doc, and any other version gives an empty
        /// string.
        /// </summary>
        public override String GetExtension()
        {
            BoardUtilities.OfficeVersion officeVersion;

            officeVersion = ReportingUtilities.FindOfficeVersion(BoardUtilities.OfficeApplication.Word);

            if ((officeVersion == BoardUtilities.OfficeVersion.Word14) || (officeVersion == BoardUtilities.OfficeVersion.Word12))
            {
                return ".docx";
            }
            else if (officeVersion == BoardUtilities.OfficeVersion.Word11)
            {
                return ".doc";
            }
            else
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Runs the print flow once the base check passes. It starts a new document, then either
        /// hands off to pager printing when the screen has a selected pager and one is found, or
        /// generates, saves and optionally prints directly. Any exception is shown in a message box
        /// and yields false.
        /// </summary>
        public override bool Print()
        {
            if (!base.Print())
            {
                return false;
            }

            Object oMissing = System.Type.Missing;
            try
            {
                NewWordDoc();
                if (m_screen.SelectedPager != Guid.Empty)
                {
                    Guid selectedPager;
                    selectedPager = m_screen.SelectedPager;
                    // If FindPagerForPagination returns null, the direct generation path below is
                    // taken.
                    m_pager = FindPagerForPagination();
                }
                else
                {
                    m_pager = null;
                }

                if (m_pager != null)
                {
                    // This branch does not call CloseWord; only the direct path below closes Word
                    // in this method.
                    StartPagerPrinting();
                }
                else
                {
                    try
                    {
                        GenerateWordCore();
                        // Saving happens only when a target path has been set.
                        if (!String.IsNullOrEmpty(FileCreationPath))
                        {
                            SaveWordDocument();
                        }
                        // Automatic printing is skipped while broadcasting; Background is false so
                        // PrintOut completes before CloseWord runs in the finally block.
                        if ((m_screen.AutoPrintDocFile) && (!m_isBroadCasting))
                        {
                            object tmpMissing = Type.Missing;
                            object printOut = false;

                            m_doc.PrintOut(ref printOut, ref tmpMissing, ref tmpMissing, ref tmpMissing, ref tmpMissing, ref tmpMissing, ref tmpMissing, ref tmpMissing, ref tmpMissing, ref tmpMissing, ref tmpMissing, ref tmpMissing, ref tmpMissing, ref tmpMissing, ref tmpMissing, ref tmpMissing, ref tmpMissing, ref tmpMissing);
                        }
                    }
                    finally
                    {
                        // Word is closed and the procedure action notified even when generation or
                        // saving throws; the exception then reaches the outer catch.
                        CloseWord();
                        NotifyProcedureActionCompleted();
                    }
                }
            }
            catch (Exception e)
            {
                BoardUtilities.MouseManager.SetToNull();
                BoardUtilities.BoardMessageBox.Show(e.Message);
                return false;
            }
            finally
            {
                BoardUtilities.MouseManager.SetToNull();
            }

            return true;
        }

        /// <summary>
        /// Snapshots the WINWORD process ids, creates the Word application, then compares again: a
        /// process missing from the snapshot is taken as the one just started. If several appear,
        /// the last one listed wins; if none appears, m_process2Kill stays -1.
        /// </summary>
        private void StartWordInstance()
        {
            m_process2Kill = -1;
            m_processesList.Clear();
            foreach (Process proc in Process.GetProcessesByName("WINWORD"))
            {
                m_processesList.Add(proc.Id);
            }
            m_word = new Word.Application();

            foreach (Process proc in Process.GetProcessesByName("WINWORD"))
            {
                if (!m_processesList.Contains(proc.Id))
                {
                    m_process2Kill = proc.Id;
                }
            }
        }

        protected override void NewFile()
        {
            NewWordDoc();
        }

        /// <summary>
        /// Saves to FileCreationPath first, then closes the document with wdDoNotSaveChanges
        /// because the content is already on disk, before running the base save workflow.
        /// </summary>
        protected override void SaveFile(SaveCompletedDelegate callback, Object callbackParameter)
        {
            SaveWordDocument();
            object saveChanges = Word.WdSaveOptions.wdDoNotSaveChanges;
            object origFormat = Word.WdOriginalFormat.wdOriginalDocumentFormat;
            object missing = System.Type.Missing;

            if (m_doc != null)
            {
                m_doc.Close(ref saveChanges, ref origFormat, ref missing);
            }

            base.SaveFile(callback, callbackParameter);
        }

        /// <summary>
        /// Drops every Word reference and the editor, then collects so released COM wrappers can be
        /// freed; m_rtfEditor is null afterwards.
        /// </summary>
        private void CleanEnvironment()
        {
            m_word = null;
            m_rtfEditor = null;
            m_doc = null;
            m_range = null;

            GC.Collect();
        }

        /// <summary>
        /// Ends the Word session in a fixed order: close the document without saving, wait for
        /// background saving and printing, quit Word, kill the recorded process, then clear the
        /// fields.
        /// </summary>
        private void EndWordProcess()
        {
            Object oMissing = System.Type.Missing;
            object doNotSaveChanges = Word.WdSaveOptions.wdDoNotSaveChanges;

            if (m_doc != null)
            {
                m_doc.Close(ref doNotSaveChanges, ref oMissing, ref oMissing);
            }

            m_doc = null;

            try
            {
                // Quit waits until both background statuses are zero, polling once a second;
                // exceptions here are ignored so the process kill and cleanup still run.
                while (((Word._Application)m_word).BackgroundSavingStatus != 0 || ((Word._Application)m_word).BackgroundPrintingStatus != 0)
                {
                    Thread.Sleep(1000);
                }

                ((Word._Application)m_word).Quit(ref doNotSaveChanges, ref oMissing, ref oMissing);
            }
            catch
            {
            }

            m_word = null;

            // The kill catches a Word that is still running after Quit; failures such as an
            // already exited process are ignored.
            if (m_process2Kill > 0)
            {
                try
                {
                    Process procAux = Process.GetProcessById(m_process2Kill);
                    procAux.Kill();
                }
                catch
                {
                }
            }

            CleanEnvironment();
        }

        /// <summary>
        /// Clears the clipboard and calls RearrangeScreenObjects every time, but ends Word only
        /// when it is running and not visible.
        /// </summary>
        private void CloseWord()
        {
            Clipboard.Clear();
            object oMissing = System.Type.Missing;
            RearrangeScreenObjects();
            if (m_word != null && !m_isWordVisible)
            {
                EndWordProcess();
            }

            BoardUtilities.MouseManager.SetToNull();
        }

        /// <summary>
        /// Writes each element of the print list into m_doc at m_range, with a page break before
        /// every element after the first, then applies the client filters built by ManageFilters.
        /// </summary>
        private void GenerateWordCore()
        {
            try
            {
                ((Word.Application)m_word).Options.AllowFastSave = false;
            }
            catch
            {
                // Some com application does not support this property and an exception is raised. We ignore this exception.
            }

            // Screen updating is switched off for the loop and restored in the finally block even
            // if an element fails.
            m_doc.UndoClear();
            ((Word.Application)m_word).ScreenUpdating = false;
            try
            {
                object oBreakType;

                foreach (Guid controlID in m_screen.PrintList)
                {
                    oBreakType = Word.WdBreakType.wdPageBreak;

                    if (m_firstPageGenerated)
                    {
                        m_range.InsertBreak(ref oBreakType);
                    }

                    m_firstPageGenerated = true;

                    // Collapses the range to its end so the next element is appended after
                    // everything written so far.
                    m_range.SetRange(m_range.End, m_range.End);

                    GenerateWordCoreForElement(m_screen.GetElementFromID(controlID));
                }

                ReportingUtilities.SetWordClientFilters(m_doc, ManageFilters(m_screen), false);
            }
            finally
            {
                ((Word.Application)m_word).ScreenUpdating = true;
            }
        }

        /// <summary>
        /// Saves m_doc to FileCreationPath with every other SaveAs option left to Word's defaults;
        /// m_doc must be open.
        /// </summary>
        private void SaveWordDocument()
        {
            object missing = Type.Missing;
            object path = FileCreationPath;

            m_doc.SaveAs(ref path, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
        }

        /// <summary>
        /// Returns true once generation completes; failures propagate as exceptions.
        /// </summary>
        protected override Boolean GenerateCore()
        {
            GenerateWordCore();

            return true;
        }

        protected override void CloseApplication()
        {
            CloseWord();
        }

        /// <summary>
        /// Saves and optionally prints, reports Information on success or Warning if any step
        /// throws, then always closes Word and clears m_screen, so this manager holds no screen
        /// afterwards.
        /// </summary>
        protected override void CompletedOperation()
        {
            try
            {
                try
                {
                    if (!String.IsNullOrEmpty(FileCreationPath))
                    {
                        SaveWordDocument();
                    }

                    if ((m_screen.AutoPrintDocFile) && (!m_isBroadCasting))
                    {
                        object tmpMissing = Type.Missing;
                        object printOut = false;

                        m_doc.PrintOut(ref printOut, ref tmpMissing, ref tmpMissing, ref tmpMissing, ref tmpMissing, ref tmpMissing, ref tmpMissing, ref tmpMissing, ref tmpMissing, ref tmpMissing, ref tmpMissing, ref tmpMissing, ref tmpMissing, ref tmpMissing, ref tmpMissing, ref tmpMissing, ref tmpMissing, ref tmpMissing);
                    }
                    NotifyCompletedOperation(BoardMessageBoxImageEnum.Information);
                }
                catch
                {
                    NotifyCompletedOperation(BoardMessageBoxImageEnum.Warning);
                }
            }
            finally
            {
                CloseApplication();
                m_screen = null;
            }
        }

        /// <summary>
        /// Releases nothing; Word is shut down through CloseWord instead.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
