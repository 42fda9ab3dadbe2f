/*
 * Produces and refreshes Excel documents by automating Excel through COM. GenerateCore builds a
 * workbook from the layout of the screen's pagination element. It uses the extended generator for
 * Excel12 and Excel14 and the simplified generator for other versions. RefreshDocument opens an
 * existing workbook, has the BoardExcelAddIn inside it reconnect to the selected host and refresh
 * with the given filters, and then prints, saves or discards the workbook. Both paths share the
 * Excel application object in m_instance. CloseApplication shuts it down by closing it through the
 * matching helper, releasing its COM references, forcing garbage collection and killing the
 * process id the helper returns.
 */
namespace BoardClientLibrary
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using Excel = Microsoft.Office.Interop.Excel;

    public class PrintManagerExcel : PrintManagerBase
    {
        /// <summary>
        /// Passed to the generator's Generate call; the constructor sets it and nothing here
        /// changes it afterwards.
        /// </summary>
        private Boolean m_useExcelFormulas;

        /// <summary>
        /// The Excel application COM object shared by GenerateCore, RefreshDocument and
        /// CloseApplication; null means no instance is open, and CloseApplication sets it back to
        /// null after releasing it.
        /// </summary>
        private Object m_instance;

        /// <summary>
        /// Stores the screen and action in the inherited fields used by the base printing workflow.
        /// </summary>
        public PrintManagerExcel(BoardSharedStructures.Screen screen, Procedures.Action.ISyncronizedAction action, Boolean useExcelFormulas)
        {
            m_action = action;
            m_screen = screen;
            this.m_useExcelFormulas = useExcelFormulas;
        }

        /// <summary>
        /// Opens the workbook at path in a hidden Excel with alerts suppressed, lets the
        /// BoardExcelAddIn reload its data with filters, then optionally prints and either saves or
        /// closes without saving. The finally block always shuts Excel down and restores the
        /// cursor, even when the add-in is missing or printing fails.
        /// </summary>
        public void RefreshDocument(String path, BoardSharedStructures.ClientFilters filters, Boolean printFile, Boolean saveFile)
        {
            try
            {
                BoardUtilities.MouseManager.SetWait();

                // Create Excel instance.
                m_instance = Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046")));
                ((Excel.Application)m_instance).Visible = false;
                ((Excel.Application)m_instance).DisplayAlerts = false;

                // Every optional Open argument is passed as Missing.Value so Excel applies its
                // defaults.
                Excel.Workbook workbook = ((Excel.Application)m_instance).Workbooks.Open(path, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value);
                Microsoft.Office.Core.COMAddIns xlAddIns = ((Excel.Application)m_instance).COMAddIns;
                Microsoft.Office.Core.COMAddIn xlAddIn;
                xlAddIn = xlAddIns.Item("BoardExcelAddIn");

                // A missing add-in ends the refresh with a localized client exception; the finally
                // block still closes Excel.
                if (xlAddIn == null)
                {
                    throw new BoardSharedStructures.BoardClientException(BoardUtilities.Globalization.Localize.Me("Cannot find the BoarExcelAddIn. Check if it is correclty installed"));
                }

                // The add-in object is used late bound through dynamic, so Connect and RefreshSTA
                // are resolved at run time and a mismatched call fails only when it is made.
                dynamic addInInstance = xlAddIn.Object;

                // Connects with Host, falling back to Title when Host is null; username and
                // password are each sent as null when the host does not provide a password or the
                // value is empty, so a host with ProvidesPassword false connects with no
                // credentials even if a username is stored.
                addInInstance.Connect(BoardBaseClasses.BoardContext.Current.SelectedHost.Host == null ? BoardBaseClasses.BoardContext.Current.SelectedHost.Title : BoardBaseClasses.BoardContext.Current.SelectedHost.Host, BoardBaseClasses.BoardContext.Current.SelectedHost.BasePort, ((BoardBaseClasses.BoardContext.Current.SelectedHost.Username == string.Empty) || (!BoardBaseClasses.BoardContext.Current.SelectedHost.ProvidesPassword) ? null : BoardBaseClasses.BoardContext.Current.SelectedHost.Username), ((BoardBaseClasses.BoardContext.Current.SelectedHost.GetPassword() == string.Empty) || (!BoardBaseClasses.BoardContext.Current.SelectedHost.ProvidesPassword) ? null : BoardBaseClasses.BoardContext.Current.SelectedHost.GetPassword()), BoardBaseClasses.BoardContext.Current.SelectedHost.UseSSL, BoardBaseClasses.BoardContext.Current.SelectedHost.UseWinEncryption);
                addInInstance.RefreshSTA(filters);

                try
                {
                    if (printFile)
                    {
                        workbook.PrintOutEx();
                    }
                }
                catch
                {
                    // Any printing failure is replaced by a BoardClientException carrying
                    // PrintErrorMessage; the original exception is not kept.
                    throw new BoardSharedStructures.BoardClientException(PrintErrorMessage);
                }

                // When saving, the workbook stays open until CloseApplication; otherwise it is
                // closed with false so the refreshed changes are discarded.
                if (saveFile)
                {
                    workbook.Save();
                }
                else
                {
                    workbook.Close(false);
                }
            }
            finally
            {
                CloseApplication();
                BoardUtilities.MouseManager.SetToNull();
            }
        }

        /// <summary>
        /// Maps the installed Excel version to an extension: Excel12 and Excel14 give .xlsx,
        /// Excel11 gives .xls, and any other version gives an empty string.
        /// </summary>
        public override string GetExtension()
        {
            BoardUtilities.OfficeVersion officeVersion;

            officeVersion = ReportingUtilities.FindOfficeVersion(BoardUtilities.OfficeApplication.Excel);

            if ((officeVersion == BoardUtilities.OfficeVersion.Excel14) || (officeVersion == BoardUtilities.OfficeVersion.Excel12))
            {
                return ".xlsx";
            }
            else if (officeVersion == BoardUtilities.OfficeVersion.Excel11)
            {
                return ".xls";
            }
            else
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Shuts down the Excel instance held in m_instance; it returns at once when none is open,
        /// so repeated calls do nothing after the first.
        /// </summary>
        protected override void CloseApplication()
        {
            int processId = 0;
            Process[] excelProcessesList;
            BoardUtilities.OfficeVersion officeVersion;

            if (m_instance == null)
            {
                return;
            }

            excelProcessesList = Process.GetProcessesByName("Excel");
            officeVersion = ReportingUtilities.FindOfficeVersion(BoardUtilities.OfficeApplication.Excel);

            // The helper matching the generator chosen in GenerateCore closes the instance and
            // returns the id of its process.
            if (officeVersion == BoardUtilities.OfficeVersion.Excel14 || officeVersion == BoardUtilities.OfficeVersion.Excel12)
            {
                processId = BoardExcelUtilities.ExcelDocumentGenerationExtended.CloseExcelInstance(m_instance);
            }
            else
            {
                processId = ExcelDocumentGenerationSimplified.CloseExcelInstance(m_instance);
            }

            if (m_instance != null)
            {
                // ReleaseComObject returns the remaining reference count, so looping until zero
                // drops every runtime wrapper reference this process holds to Excel.
                while (Marshal.ReleaseComObject(m_instance) != 0)
                {
                }
            }

            m_instance = null;

            // Repeated collections with a finalizer pass in between free COM wrappers that are
            // only reachable as garbage, which could otherwise keep Excel alive.
            GC.GetTotalMemory(false);
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            GC.GetTotalMemory(true);
            GC.Collect();
            GC.Collect();

            try
            {
                // If the process has already exited, GetProcessById throws and the empty catch
                // ignores it; otherwise the process is killed so no Excel stays behind.
                Process searchedProcess = null;
                searchedProcess = Process.GetProcessById(processId);

                if (searchedProcess != null)
                {
                    searchedProcess.Kill();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reports success with an Information message, falls back to a Warning message if that
        /// notification throws, and always closes Excel afterwards.
        /// </summary>
        protected override void CompletedOperation()
        {
            try
            {
                try
                {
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
            }
        }

        /// <summary>
        /// Builds the document at the path from GetFileName, using only the layout of the
        /// pagination element m_dwFoPagination. The extended generator also receives the screen,
        /// while the simplified one does not. An instance is taken from the generator only when
        /// none is open, so an existing m_instance is reused. Returns true on completion; failures
        /// propagate as exceptions.
        /// </summary>
        protected override Boolean GenerateCore()
        {
            BoardUtilities.OfficeVersion officeVersion;
            officeVersion = ReportingUtilities.FindOfficeVersion(BoardUtilities.OfficeApplication.Excel);

            try
            {
                FileCreationPath = GetFileName();

                if ((officeVersion == BoardUtilities.OfficeVersion.Excel14) || (officeVersion == BoardUtilities.OfficeVersion.Excel12))
                {
                    List<BoardSharedStructures.Layout> layouts = BoardUtilities.Utils.GenerateLayoutCollectionBasedOnScreen(new List<Guid>() { m_dwFoPagination.ID });
                    BoardExcelUtilities.ExcelDocumentGenerationExtended excelDocumentGeneration = new BoardExcelUtilities.ExcelDocumentGenerationExtended(layouts, BoardUtilities.Utils.GenerateLayoutResponsesCollectionBasedOnScreen(new List<Guid>() { m_dwFoPagination.ID }), null, false, FileCreationPath);

                    if (m_instance == null)
                    {
                        m_instance = excelDocumentGeneration.GetExcelInstance();
                    }

                    excelDocumentGeneration.Generate(m_instance, m_screen, m_useExcelFormulas);
                }
                else
                {
                    List<BoardSharedStructures.Layout> layouts = BoardUtilities.Utils.GenerateLayoutCollectionBasedOnScreen(new List<Guid>() { m_dwFoPagination.ID });
                    BoardClientLibrary.ExcelDocumentGenerationSimplified excelDocumentGeneration = new BoardClientLibrary.ExcelDocumentGenerationSimplified(layouts, BoardUtilities.Utils.GenerateLayoutResponsesCollectionBasedOnScreen(new List<Guid>() { m_dwFoPagination.ID }), false, FileCreationPath);

                    if (m_instance == null)
                    {
                        m_instance = excelDocumentGeneration.GetExcelInstance();
                    }

                    excelDocumentGeneration.Generate(m_instance, m_useExcelFormulas);
                }
            }
            catch
            {
                throw;
            }

            return true;
        }

        /// <summary>
        /// Nothing to prepare here, since the workbook is produced in GenerateCore.
        /// </summary>
        protected override void NewFile()
        {
        }

        /// <summary>
        /// Adds nothing to the base save workflow.
        /// </summary>
        protected override void SaveFile(SaveCompletedDelegate callback, Object callbackParameter)
        {
            base.SaveFile(callback, callbackParameter);
        }
    }
}
