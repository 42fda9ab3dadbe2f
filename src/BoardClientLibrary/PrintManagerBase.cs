/*
 * Prints a screen, or broadcasts it by e-mail, by reacting to the page designer's DesignerRendered
 * event one round at a time. In pager mode, StartPagerPrinting moves a pager control through its
 * elements, and the handler generates output after each render. In broadcast mode, Broadcast waits
 * for a first render. ManageBroadcasting then reads an address column from a data view, and
 * MoveDWMaster sets a drill-down master selection row by row, saving one file per address before
 * LastElementReached starts an external mailer. Derived classes supply the output format through
 * NewFile, GenerateCore, CloseApplication, CompletedOperation and GetExtension.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BoardSharedStructures;
using System.Windows.Documents;
using BoardBaseClasses;
using System.IO;
using System.Windows;
using BoardUtilities.Globalization;
using BoardUtilities;
using System.Diagnostics;
using System.Reflection;

namespace BoardClientLibrary
{
    public abstract class PrintManagerBase
    {
        #region INITIALIZE

        #region FIELD

        /// <summary>
        /// Screen whose page designer is rendered and printed; derived classes set it, and most
        /// methods dereference it without a null check.
        /// </summary>
        protected Screen m_screen;

        /// <summary>
        /// Pager driving page-by-page printing; null selects the broadcasting branch of
        /// PrintManagerBase_DesignerRendered, and it is reset to null when pager printing ends or
        /// fails.
        /// </summary>
        protected IPagerControl m_pager;
        /// <summary>
        /// Data view found through m_guidDataViewID whose rows drive broadcasting; its Result
        /// supplies the row attributes and values read by Found, MoveDWMaster and
        /// ManageBroadcasting.
        /// </summary>
        protected IBoardToolboxControlWithLayout m_dwFoPagination;
        /// <summary>
        /// Address-column value for each row of the data view's Values, indexed by the same
        /// position as SpreadRowAttributes, so m_dwPaginationPosition indexes both.
        /// </summary>
        protected List<object> m_emailAddresses;
        /// <summary>
        /// Current row while broadcasting; StartBroadcastingPrinting sets it to 2 and from then on
        /// it only grows until it passes the row count.
        /// </summary>
        protected int m_dwPaginationPosition;


        protected bool m_isBroadCasting;
        /// <summary>
        /// Data view and address block chosen by Broadcast, kept until ManageBroadcasting runs
        /// after the screen has rendered.
        /// </summary>
        protected Guid m_guidDataViewID;
        protected Guid m_guidBlockID;
        private string m_FileCreationPath;
        private string m_broadcastingPath;

        #endregion

        #region CONSTRUCTOR



        #endregion


        #endregion

        #region IMPLEMENT_ABSTRACT_SOSTITUENDI
        /// <summary>
        /// Extension with its leading dot, appended directly to generated file names.
        /// </summary>
        public abstract string GetExtension();
        /// <summary>
        /// Called to start a fresh output document before broadcasting begins and after each row is
        /// saved or skipped.
        /// </summary>
        protected abstract void NewFile();
        /// <summary>
        /// Writes the current rendered page; returning false makes pager printing stop after this
        /// element.
        /// </summary>
        protected abstract bool GenerateCore();
        /// <summary>
        /// Called only on the failure path of the render handler.
        /// </summary>
        protected abstract void CloseApplication();
        /// <summary>
        /// Called when pager printing reaches its last element or aborts, and when broadcasting
        /// finishes.
        /// </summary>
        protected abstract void CompletedOperation();
        #endregion


        #region PROPERTIES
        
        /// <summary>
        /// Callback type for SaveFile; the base SaveFile hands the parameter back unchanged.
        /// </summary>
        public delegate void SaveCompletedDelegate(object parameter);
        protected string PrintErrorMessage { get { return Localize.Me("Unable to print. Possilble causes: the printer is offline, no printer installed, no default printer defined or incorrect printer saved in the document"); } }
        /// <summary>
        /// Target file of the current output; a non-empty value is normalised through
        /// Utils.ParseFilePath, while null or empty is stored as given.
        /// </summary>
        protected string FileCreationPath
        {
            get { return m_FileCreationPath; }
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    m_FileCreationPath = Utils.ParseFilePath(value, null);
                }
                else m_FileCreationPath = value;
            }
        }

        /// <summary>
        /// Folder that receives the broadcast files and Body.txt; it is normalised the same way as
        /// FileCreationPath.
        /// </summary>
        protected string BroadcastingFileCreationPath
        {
            get { return m_broadcastingPath; }
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    m_broadcastingPath = Utils.ParseFilePath(value, null);
                }
                else m_broadcastingPath = value;
            }
        }

        protected bool isBroadCasting
        {
            get { return m_isBroadCasting; }
        }

        /// <summary>
        /// Optional procedure action being reported to; when set, errors and completion go to its
        /// StepFailedMessage and OperationCompleted instead of on-screen notifications, and
        /// NotifyProcedureActionCompleted clears it.
        /// </summary>
        protected Procedures.Action.ISyncronizedAction m_action;

        #endregion

        #region HELPER

        /// <summary>
        /// Builds a copy of the screen's filters in which page selections become ordinary
        /// selections, then pins each master entity to its current element. The clone's Pages are
        /// cleared first, and ConvertPagesIntoSelects reads the pages from the original
        /// screen.Filters.
        /// </summary>
        protected ClientFilters ManageFilters(Screen screen)
        {
            ClientFilters f = Cloner.XamlClone(screen.Filters);
            f.Pages.Clear();

            f = ClientFiltersExtensions.ConvertPagesIntoSelects(screen.Filters, f);

            // Master pinning applies only when the screen has a master and a current master
            // selection.
            if (screen.MasterGuid != Guid.Empty && screen.CurrentMasterSelection != null)
            {
                foreach (LayoutEntityByPage layoutProvider in screen.CurrentMasterSelection.EntitiesByPage)
                {
                    // Makes sure a selection list exists for the master database, whether the key
                    // is absent or maps to null.
                    if (!f.Selections.ContainsKey(screen.CurrentMasterSelection.Database))
                        f.Selections.Add(screen.CurrentMasterSelection.Database, new List<UserSelection>());
                    else if (f.Selections[screen.CurrentMasterSelection.Database] == null)
                        f.Selections[screen.CurrentMasterSelection.Database] = new List<UserSelection>();

                    bool found = false;
                    // Every selection on the same entity is overwritten, not just the first, so
                    // duplicates all end up holding the single current element in Values mode.
                    foreach (UserSelection item in f.Selections[screen.CurrentMasterSelection.Database])
                    {
                        if (item.EntityIdx == layoutProvider.EntityIdx)
                        {
                            found = true;
                            item.ElementsList.Clear();
                            item.ElementsList.Add(new UserSelectionElement(layoutProvider.CurrentElementIdx));
                            item.Mode = UserSelectionMode.Values;
                        }
                    }
                    // An entity with no existing selection gets a new Values-mode selection
                    // holding only its current element.
                    if (!found)
                    {
                        UserSelection us = new UserSelection(layoutProvider.EntityIdx, UserSelectionMode.Values);
                        us.ElementsList.Add(new UserSelectionElement(layoutProvider.CurrentElementIdx));
                        f.Selections[screen.CurrentMasterSelection.Database].Add(us);
                    }

                }
            }
            return f;
        }


        /// <summary>
        /// Begins broadcasting with a fresh output file; the rendering of the first row is
        /// triggered by MoveDWMaster.
        /// </summary>
        protected void StartBroadcastingPrinting()
        {
            try
            {
                MouseManager.SetWait();
                NewFile();
                m_screen.PageDesigner.PrepareForPrinting();
                // MoveDWMaster moves forward from this position to the first usable row.
                m_dwPaginationPosition = 2;
                MoveDWMaster();
            }
            finally
            {
                // The cursor is reset once MoveDWMaster has queued the refresh, even if it throws.
                MouseManager.SetToNull();
            }
        }

        /// <summary>
        /// Prints one page per pager element: each MoveToFirst or MoveToNextElement causes a
        /// render, and the render handler generates the page and moves on.
        /// </summary>
        protected void StartPagerPrinting()
        {
            try
            {
                MouseManager.SetWait();
                // Without a selected pager nothing happens; the finally block still resets the
                // cursor.
                if (m_screen.SelectedPager == Guid.Empty) return;
                // A pager found earlier is reused; FindPagerForPagination clears SelectedPager
                // when the pager is no longer on the screen.
                if (m_pager == null)
                    this.m_pager = FindPagerForPagination();
                if (m_pager == null)
                {
                    WorkspaceCommands.ShowNotification.Execute(new Notification("Operation failed, there was a problem generating the report.", BoardMessageBoxImageEnum.Warning), Application.Current.MainWindow);
                    return;
                }

                m_screen.PageDesigner.PrepareForPrinting();
                // Layouts of the pager's database are marked unrendered and the handler is
                // subscribed before the move, so the DesignerRendered event raised after the move
                // reaches it.
                m_screen.PageDesigner.MarkAllLayoutsAsNotRendered(m_pager.GetDatabase());
                m_screen.PageDesigner.DesignerRendered += this.PrintManagerBase_DesignerRendered;
                m_screen.PageDesigner.InitializeChildrenForDesignerRenderedNotification();
                m_pager.MoveToFirst();
            }
            finally
            {
                MouseManager.SetToNull();
            }
        }

        /// <summary>
        /// Handles each completed render for both modes. It unsubscribes first, so each round keeps
        /// exactly one subscription. It then checks the layouts, generates output, and either
        /// finishes or starts the next round by re-subscribing and moving on. Any exception ends
        /// the whole run through the catch block.
        /// </summary>
        protected void PrintManagerBase_DesignerRendered(object sender, EventArgs e)
        {
            try
            {
                MouseManager.SetWait();
                m_screen.PageDesigner.DesignerRendered -= this.PrintManagerBase_DesignerRendered;

                // A disabled layout control skips generation for this round without aborting,
                // because notAbort stays true.
                bool layoutNotFound = InitializeContentForPrintingAndCheckLayout();
                bool notAbort = true;
                if (!layoutNotFound)
                    notAbort = InitAndGenerateCore();
                if (m_pager == null)
                {
                    // The row position is past the end of the data view, so the run is finished
                    // and the mailer is launched.
                    if (m_dwFoPagination.Result.SpreadRowAttributes.GetLength(0) < m_dwPaginationPosition)
                    {
                        LastElementReached();
                    }
                    else if (layoutNotFound)
                    {
                        // Skipped row: a new file is started and the next usable row is sought
                        // without saving.
                        NewFile();
                        m_dwPaginationPosition++;
                        MoveDWMaster();
                    }
                    else
                    {
                        // The file name comes from this row's address; the next row starts from
                        // inside the SaveFile callback, so an override of SaveFile decides when
                        // that happens.
                        this.FileCreationPath = GetFileName();
                        this.SaveFile(callbackParam =>
                        {
                            NewFile();
                            m_dwPaginationPosition++;
                            MoveDWMaster();
                        }, null);
                    }
                }
                else
                {
                    // Stops after the last element or when GenerateCore returned false; for
                    // example, with 3 elements, positions 0 and 1 move on and position 2 ends the
                    // run.
                    if (m_pager.ElementsCount - 1 == m_pager.CurrentPosition || !notAbort)
                    {
                        m_screen.PageDesigner.PrintingCompleted();
                        this.CompletedOperation();
                        this.m_pager = null;
                        CleanEnvironment();
                    }

                    else
                    {
                        // Re-arms the handler before moving, in the same order as
                        // StartPagerPrinting.
                        m_screen.PageDesigner.MarkAllLayoutsAsNotRendered(m_pager.GetDatabase());
                        m_screen.PageDesigner.InitializeChildrenForDesignerRenderedNotification();
                        m_screen.PageDesigner.DesignerRendered += PrintManagerBase_DesignerRendered;
                        m_pager.MoveToNextElement();
                    }
                }
            }
            catch
            {
                // Failure path: detaches the handler so no further rounds run, ends printing, and
                // reports the failure by notification and, when present, on the action.
                m_screen.PageDesigner.DesignerRendered -= this.PrintManagerBase_DesignerRendered;
                m_pager = null;
                m_screen.PageDesigner.PrintingCompleted();
                CloseApplication();
                CleanEnvironment();
                MouseManager.SetToNull();
                WorkspaceCommands.ShowNotification.Execute(new Notification("Operation failed, there was a problem generating the report.", BoardMessageBoxImageEnum.Warning), Application.Current.MainWindow);
                if (m_action != null)
                {
                    m_action.StepFailedMessage = "Operation failed, there was a problem generating the report";
                    m_action.OperationCompleted = true;
                }
            }
            finally
            {
                MouseManager.SetToNull();
            }
        }

        /// <summary>
        /// Finishes broadcasting: clears the drill-down master, checks the mail settings, starts
        /// Mailer.exe on the folder of generated files and reports completion.
        /// </summary>
        protected virtual void LastElementReached()
        {
            m_dwFoPagination.MasterSelection = null;
            // Any missing mail setting shows a message box and then throws; the callers' catch
            // blocks turn this into a failed run.
            if (ClientSettings.Default.MailFrom == null || ClientSettings.Default.MailHostPort == null || ClientSettings.Default.MailHostAddress == null)
            {
                 BoardMessageBox.Show("The broadcasting configuration settings have not been set, please set them in the Board Options");
                 throw new BoardClientException(Localize.Me("The broadcasting configuration settings have not been set, please set them in the Board Options"));
            }

            string enableCredentials =String.Empty;
            // Credentials are passed only when both user and password are non-empty.
            if (!String.IsNullOrEmpty(ClientSettings.Default.BroadcastingPassword) && !String.IsNullOrEmpty(ClientSettings.Default.BroadcastingUser))
            {
                enableCredentials = " /User " + QuoteArgument(ClientSettings.Default.BroadcastingUser) + " /Password " + QuoteArgument(ClientSettings.Default.BroadcastingPassword);
            }
            
            // Mailer.exe is looked for in the calling assembly's folder; each value is quoted with
            // QuoteArgument, while the SSL flag is appended as its bool text.
            ProcessStartInfo startInfo = new ProcessStartInfo(Path.GetDirectoryName(Assembly.GetCallingAssembly().Location) + "\\Mailer.exe", "/Path " + QuoteArgument(BroadcastingFileCreationPath) + " /Subject " + QuoteArgument(m_screen.ScreenName) + " /MailFrom " + QuoteArgument(ClientSettings.Default.MailFrom) + " /Mailhost " + QuoteArgument(ClientSettings.Default.MailHostAddress) + " /Port " + QuoteArgument(ClientSettings.Default.MailHostPort) + enableCredentials + " /EnableSsl " + ClientSettings.Default.BroadcastingEnableSsl);
            // The process is started without waiting; disposing the Process object releases its
            // handle and leaves the mailer running.
            using (Process process = new Process{StartInfo = startInfo})
            {
                process.Start();
            }

            m_screen.PageDesigner.PrintingCompleted();
            this.CompletedOperation();
            // Cleared so that a later run rebuilds them.
            this.m_dwFoPagination = null;
            this.m_emailAddresses = null;
            CleanEnvironment();
        }

        /// <summary>
        /// Wraps a value in double quotes using the Windows command-line convention, so it parses
        /// back as a single argument. Backslashes are counted and doubled only when they come
        /// before a quote or the closing quote; null becomes an empty quoted string.
        /// </summary>
        private static string QuoteArgument(object value)
        {
            string text = value == null ? String.Empty : value.ToString();
            StringBuilder sb = new StringBuilder("\"");
            int backslashes = 0;
            foreach (char ch in text)
            {
                if (ch == '\\')
                {
                    backslashes++;
                    continue;
                }
                // Example: a\"b has one pending backslash before a quote, so three backslashes are
                // written and the result is "a\\\"b".
                if (ch == '"')
                    sb.Append('\\', backslashes * 2 + 1);
                else
                    sb.Append('\\', backslashes);
                backslashes = 0;
                sb.Append(ch);
            }
            // Trailing backslashes are doubled so they do not escape the closing quote: C:\dir\
            // becomes "C:\dir\\".
            sb.Append('\\', backslashes * 2);
            sb.Append('"');
            return sb.ToString();
        }

        /// <summary>
        /// Prepares the screen for image generation and nudges the printable controls' layout
        /// before the derived GenerateCore writes the page; its result tells the handler whether to
        /// continue.
        /// </summary>
        protected virtual bool InitAndGenerateCore()
        {
            InitImageGeneration();
            RearrangeScreenObjects();
            return GenerateCore();
        }

        /// <summary>
        /// Initializes every printable child and returns true at the first disabled layout control;
        /// children after it are not initialized in that round. The problem is also stored on the
        /// action, which is marked completed.
        /// </summary>
        protected virtual bool InitializeContentForPrintingAndCheckLayout()
        {
            bool layoutNotFound = false;
            foreach (FrameworkElement control in m_screen.PageDesigner.Children)
            {
                if (control is IBoardInitializeForPrinting)
                    ((IBoardInitializeForPrinting)control).InitializeContentForPrinting();
                if (control is IBoardToolboxControlWithLayout && !((IBoardToolboxControlWithLayout)control).IsEnabled)
                {
                    layoutNotFound = true;
                    if (m_action != null)
                    {
                        m_action.StepFailedMessage = "Some files have been skipped due to a problem in the generation of the report: one possible reason can be the Row Limit too low";
                        m_action.OperationCompleted = true;
                    }
                    break;
                }
            }
            return layoutNotFound;
        }

        /// <summary>
        /// Joins the folder, the current row's address value and the extension; for example, folder
        /// C:\out, value x and extension .TXT give C:\out\x.TXT.
        /// </summary>
        protected virtual string GetFileName()
        {
            return BroadcastingFileCreationPath + "\\" + m_emailAddresses[m_dwPaginationPosition] + this.GetExtension();
        }

        private void CleanEnvironment()
        {
        }

        /// <summary>
        /// Advances to the next usable row, sets it as the data view's drill-down master and
        /// refreshes the screen; the render this causes calls the handler again.
        /// </summary>
        private void MoveDWMaster()
        {
            try
            {
                MouseManager.SetWait();
                // Rows failing Found are skipped; once the position passes the row count, the
                // handler is called directly with null arguments, and its row check then reaches
                // LastElementReached.
                while (!Found())
                {
                    m_dwPaginationPosition++;
                    if (m_dwFoPagination.Result.SpreadRowAttributes.GetLength(0) < m_dwPaginationPosition)
                    {
                        PrintManagerBase_DesignerRendered(null, null);
                        return;
                    }
                }
                // All layouts are marked unrendered except the paginating data view, which is
                // flagged as rendered.
                m_screen.PageDesigner.MarkAllLayoutsAsNotRendered();
                m_dwFoPagination.IsLayoutRendered = true;

                m_screen.PageDesigner.InitializeChildrenForDesignerRenderedNotification();
                // Drill-down entities are built from the data view's layout and the attributes of
                // the current row.
                List<LayoutEntityByPage> listDrillDownLayoutEntity =
                    LayoutUtilities.CreateListDrillDownFrom(m_dwFoPagination.Layout.CoreLayout,
                                                            m_dwFoPagination.Result,
                                                            m_dwFoPagination.Result.SpreadRowAttributes[m_dwPaginationPosition],
                                                            true);

                m_dwFoPagination.MasterSelection = new MasterSelection(listDrillDownLayoutEntity, m_dwFoPagination.Layout.CoreLayout.DatabaseName, m_dwFoPagination.ID);

                ScreenEventArgs sea = new ScreenEventArgs(m_screen.Guid, m_dwFoPagination.ID, m_dwFoPagination.Layout.CoreLayout.DatabaseName);

                // Subscribed before the refresh so that the render it triggers reaches the
                // handler.
                m_screen.PageDesigner.DesignerRendered += this.PrintManagerBase_DesignerRendered;
                WorkspaceCommands.RefreshScreen.Execute(sea, BoardContext.Current.MainWindow);
            }
            finally
            {
                MouseManager.SetToNull();
            }
        }

        /// <summary>
        /// A row is usable only when its row attribute exists, has type CLCntElem and its address
        /// value is non-empty; positions at or past the row count are never usable.
        /// </summary>
        private bool Found()
        {
            bool found = false;
            if (m_dwFoPagination.Result.SpreadRowAttributes.GetLength(0) <= m_dwPaginationPosition)
                return false;
            found = m_dwFoPagination.Result.SpreadRowAttributes[m_dwPaginationPosition] != null &&
                    m_dwFoPagination.Result.SpreadRowAttributes[m_dwPaginationPosition].LTVGtype == LTVGenum.CLCntElem;
            if (found)
            {
                found = !String.IsNullOrEmpty(m_emailAddresses[m_dwPaginationPosition] == null
                                                  ? null
                                                  : m_emailAddresses[m_dwPaginationPosition].ToString());
            }
            return found;
        }

        /// <summary>
        /// Returns the first screen object with the given ID; a match that is not an
        /// IBoardToolboxControlWithLayout throws InvalidCastException, and no match returns null.
        /// </summary>
        protected IBoardToolboxControlWithLayout FindDWForPagination(Guid guidDataViewID)
        {
            foreach (UIElement item in m_screen.ScreenObjects)
            {
                if (item is BoardBaseControl &&
                    ((BoardBaseControl)item).ID.Equals(guidDataViewID))
                {
                    return (IBoardToolboxControlWithLayout)item;
                }
            }
            return null;
        }


        /// <summary>
        /// Looks up the selected pager; when it is not on the screen, the selection is cleared to
        /// Guid.Empty and null is returned.
        /// </summary>
        protected IPagerControl FindPagerForPagination()
        {
            foreach (UIElement item in m_screen.ScreenObjects)
            {
                if (item is BoardBaseControl &&
                    ((BoardBaseControl)item).ID.Equals(m_screen.SelectedPager))
                {
                    return (IPagerControl)item;
                }
            }
            m_screen.SelectedPager = Guid.Empty;
            return null;
        }


        /// <summary>
        /// Runs after the first render started by Broadcast: it reads the address column from the
        /// data view and starts row-by-row printing. Errors are shown, stored on the action and end
        /// the action.
        /// </summary>
        protected virtual void ManageBroadcasting(object sender, EventArgs e)
        {
            try
            {
                m_screen.PageDesigner.DesignerRendered -= this.ManageBroadcasting;

                MouseManager.SetWait();
                InitImageGeneration();

                m_dwFoPagination = FindDWForPagination(m_guidDataViewID);

                // Index of the address block's column, or -1; the first matching column wins.
                int iCol = -1;
                for (int i = 0; i < m_dwFoPagination.Result.SpreadColAttributes.GetLength(0); i++)
                {
                    if (m_dwFoPagination.Result.SpreadColAttributes[i] != null &&
                        m_dwFoPagination.Result.SpreadColAttributes[i].BlockID == m_guidBlockID)
                    {
                        iCol = i;
                        break;
                    }
                }

                // One entry per row of Values, so list indexes line up with row positions.
                m_emailAddresses = new List<object>(((object[,])m_dwFoPagination.Result.Values).GetLength(0));

                if (iCol != -1)
                {
                    for (int i = 0; i < ((object[,])m_dwFoPagination.Result.Values).GetLength(0); i++)
                    {
                        m_emailAddresses.Add(((object[,])m_dwFoPagination.Result.Values)[i, iCol]);
                    }
                }
                else
                {
                    // A data view without the address block aborts the broadcast through the catch
                    // below.
                    throw new BoardClientException(Localize.Me("The block with the e-mail addresses is not in the data view"));
                }

                StartBroadcastingPrinting();
            }
            catch (Exception ex)
            {
                MouseManager.SetToNull();
                BoardMessageBox.Show(ex.Message);
                if (m_action != null)
                {
                    m_action.StepFailedMessage = ex.Message;
                }
                NotifyProcedureActionCompleted();
            }
        }

        /// <summary>
        /// Starts a broadcast: stores the target folder and IDs, writes the message text to
        /// Body.txt in that folder, and refreshes the screen so ManageBroadcasting runs on the next
        /// render.
        /// </summary>
        public void Broadcast(string strPath, Guid guidDataViewID, Guid guidBlockID, string messageBody)
        {
            try
            {
                MouseManager.SetWait();
                this.m_isBroadCasting = true;
                BroadcastingFileCreationPath = strPath;
                m_guidDataViewID = guidDataViewID;
                m_guidBlockID = guidBlockID;
                // Body.txt is written before any rendering, so it exists even if the broadcast
                // later fails.
                GenerateMessageBodyFile(strPath + "\\Body.txt", messageBody);
                m_screen.PageDesigner.PrepareForPrinting();
                m_screen.PageDesigner.MarkAllLayoutsAsNotRendered();
                m_screen.PageDesigner.DesignerRendered += this.ManageBroadcasting;
                m_screen.PageDesigner.InitializeChildrenForDesignerRenderedNotification();
                WorkspaceCommands.RefreshScreen.Execute(m_screen.Guid, BoardContext.Current.MainWindow);

            }
            finally
            {
                MouseManager.SetToNull();
            }
        }

        /// <summary>
        /// Converts the message string to a FlowDocument and saves its whole text as plain text,
        /// creating the folder when needed; FileMode.Create overwrites an existing file.
        /// </summary>
        private static void GenerateMessageBodyFile(string strPath, string messageBody)
        {
            FlowDocument fd = new FlowDocument();
            fd = BoardClientUtils.FromStringToFlowDoc(messageBody);
            TextRange rtRange = new TextRange(fd.ContentStart, fd.ContentEnd);
            
            if (!String.IsNullOrWhiteSpace(strPath))
            {
                strPath = Utils.ParseFilePath(strPath, null);
                if (!Directory.Exists(Path.GetDirectoryName(strPath)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(strPath));
                }
            }

            using (FileStream tempFile = File.Open(strPath, FileMode.Create))
            {
                rtRange.Save(tempFile, DataFormats.Text);
            }
        }

        /// <summary>
        /// Entry check for derived print operations: when export and print are denied, it reports
        /// the denial and returns false; otherwise it prepares the designer and the screen and
        /// returns true.
        /// </summary>
        public virtual bool Print()
        {
            if (BoardContext.Current.DenyExportAndPrint)
            {

                var denyMessage =  Localize.Me("Printing and exporting operations are denied");
                if (m_action == null)
                {
                    WorkspaceCommands.ShowNotification.Execute(new Notification(denyMessage, BoardMessageBoxImageEnum.Error), BoardContext.Current.MainWindow);
                }
                else
                {
                    m_action.StepFailedMessage = denyMessage;
                    m_action.OperationCompleted = true;
                }
                // A denial also ends printing in the designer and completes and clears the action.
                NotifyProcedureActionCompleted();

                return false;
            }
            System.GC.Collect();
            System.GC.Collect();
            m_screen.PageDesigner.PrepareForPrinting();
            InitImageGeneration();
            return true;
        }

        private void InitImageGeneration()
        {
            try
            {
                MouseManager.SetWait();
                Utils.InitializeScreenForImageGeneration(m_screen);
            }
            finally
            {
                MouseManager.SetToNull();
            }
        }

        /// <summary>
        /// The base version saves nothing and calls the callback at once; overrides that write
        /// files call it when done so broadcasting continues.
        /// </summary>
        protected virtual void SaveFile(SaveCompletedDelegate callback, object callbackParameter)
        {
            callback(callbackParameter);
        }

        /// <summary>
        /// Shows "Operation completed", with " with Errors" appended for Error, only when no action
        /// is attached; in either case the action is then completed and cleared.
        /// </summary>
        protected void NotifyCompletedOperation(BoardMessageBoxImageEnum type)
        {
            if (m_action == null)
            {
                StringBuilder sb = new StringBuilder(Localize.Me("Operation completed"));
                if (type == BoardMessageBoxImageEnum.Error)
                    sb.Append(Localize.Me(" with Errors"));
                MouseManager.SetToNull();
                WorkspaceCommands.ShowNotification.Execute(new Notification(sb.ToString(), type), BoardContext.Current.MainWindow);
            }
            NotifyProcedureActionCompleted();
        }

        /// <summary>
        /// Ends a run: collects garbage, ends printing on the designer when a screen is set, and
        /// marks the action completed before dropping it, so a second call leaves the action
        /// untouched.
        /// </summary>
        protected void NotifyProcedureActionCompleted()
        {
            System.GC.Collect();
            System.GC.Collect();
            if (m_screen != null)
                m_screen.PageDesigner.PrintingCompleted(); 
            if (m_action != null)
            {
                m_action.OperationCompleted = true;
                m_action = null;
            }
        }
        #endregion

        #region FE ARRANGEMENT

        protected void RearrangeScreenObjects(FrameworkElement container)
        {
            BoardClientUtils.RearrangeScreenObjects(container);
        }

        /// <summary>
        /// Rearranges the page designer, then forces a layout pass on each WYSIWYG printing object
        /// by widening it by one unit, updating its layout and restoring the width; nothing happens
        /// without a screen and designer.
        /// </summary>
        protected void RearrangeScreenObjects()
        {
            if (m_screen != null && m_screen.PageDesigner != null)
            {
                RearrangeScreenObjects((FrameworkElement)m_screen.PageDesigner);

                BoardClientUtils.NavigateVisualTree((FrameworkElement)m_screen.PageDesigner,
                                              (o, param) =>
                                              {
                                                  if (o is IBoardWYSIWYGPrintingObject)
                                                  {
                                                      var fe = (FrameworkElement)o;
                                                      fe.Width += 1;
                                                      fe.UpdateLayout();
                                                      fe.Width -= 1;
                                                  }
                                                  return true;
                                              }, null, true);
            }
        }
        #endregion
    }
}
