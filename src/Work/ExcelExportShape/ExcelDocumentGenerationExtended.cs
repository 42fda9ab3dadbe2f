/*
 * Builds an Excel workbook through COM interop, one worksheet per layout. The constructor stores
 * the layouts, optional precomputed responses and configuration properties, and a parsed output
 * path. Generate resolves a screen and its filters, gets or creates the Excel application, and
 * makes the sheet count match the layout count. For each layout it forces vertical alignment,
 * names the sheet, attaches a one-database screen, renders the data and updates named ranges. With
 * a path the workbook is saved as xls or xlsx and then closed, or Excel is quit; without a path
 * Excel stays visible to the user, and COM references are released at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using BoardBaseClasses;
using BoardSharedStructures;
using BoardUtilities;
using BoardServerInterface;
using BoardClientLibrary;
using System.Windows;
using System.IO;
using System.Data;
using BoardUtilities.Globalization;

namespace BoardExcelUtilities
{
    public class ExcelDocumentGenerationExtended
    {
        #region FIELDS
        /// <summary>
        /// Generate may replace an entry with a vertical clone at the same index, so the caller's
        /// list then holds the clone.
        /// </summary>
        List<Layout> m_layouts;
        /// <summary>
        /// Indexed in step with m_layouts; an entry is read only for a layout that is already
        /// vertical, and a null list means no precomputed responses.
        /// </summary>
        List<LayoutResponse> m_layoutResponses;
        /// <summary>
        /// Indexed in step with m_layouts; when null, properties are derived from each
        /// DataViewLayout instead.
        /// </summary>
        List<ControlConfigurationProperties> m_configurationsProperties;
        bool m_isBasedOnPivotTable;
        /// <summary>
        /// Null or empty means interactive mode: Excel is shown and nothing is saved or closed.
        /// </summary>
        string m_path;
        #endregion FIELDS

        #region STATIC

        /// <summary>
        /// Finds the process whose main window handle equals the application's Hwnd, closes every
        /// workbook, quits Excel and returns that process's id; the lookup runs before Quit, while
        /// the window still exists.
        /// </summary>
        public static int CloseExcelInstance(object passedExcelInstance)
        {
            // make excel inst visible
            ((Microsoft.Office.Interop.Excel.Application)passedExcelInstance).Visible = true;
            // save the handle of the excel instance
            int hwnd = ((Microsoft.Office.Interop.Excel.Application)passedExcelInstance).Hwnd;
            // get the process of the excel instance
            var ProcId = System.Diagnostics.Process.GetProcesses().Where(p => p.MainWindowHandle.ToInt32() == hwnd).ToList()[0].Id;
            // close the workbook, quit excel
            ((Microsoft.Office.Interop.Excel.Application)passedExcelInstance).Workbooks.Close();
            ((Microsoft.Office.Interop.Excel.Application)passedExcelInstance).Quit();
            return ProcId;
        }


        /// <summary>
        /// Late-bound creation of a new COM object from a fixed CLSID; Generate casts the result to
        /// the Excel Application type.
        /// </summary>
        public object GetExcelInstance()
        {
            Type exceltype = System.Runtime.InteropServices.Marshal.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046"));
            return Activator.CreateInstance(exceltype);
        }

        #endregion STATIC

        #region CONSTRUCTOR
        /// <summary>
        /// Convenience overload with no precomputed responses or configuration properties.
        /// </summary>
        public ExcelDocumentGenerationExtended(List<Layout> layouts, bool isBasedOnPivotTable, string path)
            : this(layouts, null, null, isBasedOnPivotTable, path)
        {

        }

        public ExcelDocumentGenerationExtended(List<Layout> layouts, List<LayoutResponse> layoutResposes, List<ControlConfigurationProperties> configurationProperties, bool isBasedOnPivotTable, string path)
        {                     
            this.m_layoutResponses = layoutResposes;
            // The path is parsed only when present; otherwise m_path stays null, which selects
            // interactive mode.
            if (!string.IsNullOrEmpty(path))
            {
                this.m_path = Utils.ParseFilePath(path, (Procedures.ProcedureContext)null);
            }
            this.m_layouts = layouts;
            this.m_configurationsProperties = configurationProperties;
            this.m_isBasedOnPivotTable = isBasedOnPivotTable;
        }

        #endregion CONSTRUCTOR

        #region PUBLIC
        /// <summary>
        /// Uses no passed Excel instance, so Generate creates and owns its own.
        /// </summary>
        public void Generate(Screen originalScreen, bool useExcelFormulas)
        {
            Generate(null, originalScreen, useExcelFormulas);  
        }

        /// <summary>
        /// A null screen falls back to the current screen; if that is also null, the sheets get an
        /// empty screen name and empty filters.
        /// </summary>
        public void Generate(object passedExcelInstance, Screen originalScreen, bool useExcelFormulas)
        {
            if (originalScreen == null)
            { 
                originalScreen = BoardContext.Current.CurrentScreen; 
            }

            string screenName = (originalScreen != null ? originalScreen.ScreenName : string.Empty);
            ClientFilters filters = (originalScreen != null ? GetFiltersForExcelFromScreen(originalScreen) : new ClientFilters());

            Generate(passedExcelInstance, screenName, filters, useExcelFormulas);
        }
        public void Generate(object passedExcelInstance, String screenName, ClientFilters filters, bool useExcelFormulas)
        {
            // The thread culture is captured here and restored in finally, so no culture change
            // made during the Excel calls outlasts this method.
            Thread currentThread = Thread.CurrentThread;
            var originalCulture = currentThread.CurrentCulture;
            Microsoft.Office.Interop.Excel.Application ExcelInstance = null;

            try
            {
                
                //find or create excel instance
                Microsoft.Office.Interop.Excel.Workbook workBook = null;
                Microsoft.Office.Interop.Excel.Sheets worksheets = null;
                Microsoft.Office.Interop.Excel.Worksheet worksheet = null;
                // Whether the instance was created here decides, further down, whether Excel is
                // quit and whether the application object is released.
                if (passedExcelInstance == null)
                {
                    ExcelInstance = (Microsoft.Office.Interop.Excel.Application)GetExcelInstance();
                }
                else
                {
                    ExcelInstance = (Microsoft.Office.Interop.Excel.Application)passedExcelInstance;
                }

                // In save mode Excel runs hidden with alerts off, so dialogs such as overwrite
                // prompts cannot block SaveAs.
                if (string.IsNullOrEmpty(m_path))
                    ExcelInstance.Visible = true;
                else
                {
                    ExcelInstance.Visible = false;
                    ExcelInstance.DisplayAlerts = false;
                }
                // UserControl set to true keeps Excel open after this code releases its
                // references, as the interactive mode needs.
                ExcelInstance.UserControl = true;
                //creates new excel workbook
                workBook = ExcelInstance.Workbooks.Add(Type.Missing);

                worksheets = ExcelInstance.Sheets;
                ((Microsoft.Office.Interop.Excel.Worksheet)ExcelInstance.Sheets[ExcelInstance.Sheets.Count]).Activate();
                ((Microsoft.Office.Interop.Excel.Worksheet)ExcelInstance.Sheets[1]).Activate();
         
                // Extra default sheets are removed from the front; for example 3 new sheets and 1
                // layout means two deletions.
                if (ExcelInstance.Sheets.Count > m_layouts.Count)
                {
                    while (ExcelInstance.Sheets.Count > m_layouts.Count)
                    {
                        worksheet = (Microsoft.Office.Interop.Excel.Worksheet)worksheets[1];
                        worksheet.Delete();
                    }
                }

                // Missing sheets are added after the first one; for example 1 sheet and 4 layouts
                // means three Add calls.
                if (ExcelInstance.Sheets.Count < m_layouts.Count)
                {
                    while (ExcelInstance.Sheets.Count < m_layouts.Count)
                    {
                        workBook.Sheets.Add(Type.Missing, worksheets[1], 1, Microsoft.Office.Interop.Excel.XlSheetType.xlWorksheet);
                    }
                }

                // The contexts are kept for a second named-range pass once every sheet has been
                // rendered.
                List<ExcelLayoutContext> excellayoutContexes = new List<ExcelLayoutContext>();
                for (int i = 0; i < m_layouts.Count; i++)
                {
                    Layout layout = m_layouts[i];

                    bool wrapTextColumns = false;
                    bool wrapHeaders = false;
                    IDataViewConfigurationProperties dataViewConfigurationProperty = null;
                    
                    // With no property list, only data-view layouts get properties; with a list,
                    // the as-cast gives null for entries that are not data-view properties, which
                    // leaves both wrap flags false.
                    if (m_configurationsProperties == null)
                    {
                        if (layout is DataViewLayout)
                            dataViewConfigurationProperty = (IDataViewConfigurationProperties)Utils.GetConfigurationPropertiesFromLayout(layout);
                    }
                    else
                    {
                        dataViewConfigurationProperty = m_configurationsProperties[i] as IDataViewConfigurationProperties;
                    }

                    if (dataViewConfigurationProperty != null)
                    {
                        wrapTextColumns = dataViewConfigurationProperty.WrapTextColumns;
                        wrapHeaders = dataViewConfigurationProperty.WrapHeaders;
                    }
                    
                    LayoutResponse layoutResp = null;
                    // A layout that is not vertical is XAML-cloned, switched to vertical and
                    // stored back at index i; such layouts never read m_layoutResponses, so
                    // DisplayResult receives a null response.
                    if (layout.CoreLayout.Align != AlignDirection.Vertical)
                    {
                        layout = Cloner.XamlClone<Layout>(layout);
                        layout.CoreLayout.Align = AlignDirection.Vertical;
                        m_layouts[i] = layout;
                    }
                    else if (m_layoutResponses != null)
                    {
                        layoutResp = m_layoutResponses[i];
                    }
                    if (layout != null)
                    {
                        // IndexOf(layout) + 1 turns the list position into Excel's 1-based sheet
                        // index; for example the layout at i = 0 goes to sheet 1.
                        worksheet = (Microsoft.Office.Interop.Excel.Worksheet)worksheets[m_layouts.IndexOf(layout) + 1];
                        if (layout != null && string.IsNullOrEmpty(layout.CoreLayout.Title))
                        {
                            // Untitled layouts are named by position, such as "Layout 3" for the
                            // third.
                            worksheet.Name = "Layout " + (m_layouts.IndexOf(layout) + 1);
                        }
                        else
                        {
                            // Excel rejects some sheet names, for example names over 31
                            // characters, names with certain characters, or duplicates; those fall
                            // back to the positional name.
                            try
                            {
                                worksheet.Name = layout.CoreLayout.Title;
                            }
                            catch (Exception)
                            {
                                worksheet.Name = "Layout " + (m_layouts.IndexOf(layout) + 1);
                            }
                        }
                        ExcelSpreadMetaData spreadData = new ExcelSpreadMetaData();

                        ExcelLayout excelLayout = new ExcelLayout() { CoreLayout = layout.CoreLayout };
                        int lastEntityIdx;

                        // The entity row formatter is copied only when it targets the last by-row
                        // entity; LastOrDefault gives 0 when ByRowIdx is empty.
                        if (layout is DataViewLayout)
                        {
                            lastEntityIdx = layout.CoreLayout.ByRowIdx.LastOrDefault();
                            var entityBasedRowFormatter = (layout as DataViewLayout).EntityBasedRowFormatterForSerialization;
                            if (entityBasedRowFormatter != null
                                &&
                                entityBasedRowFormatter.EntityIdx == lastEntityIdx
                                )
                            {
                                excelLayout.RowFormatter = entityBasedRowFormatter.Name;
                            }
                        }

                        spreadData.Layout = new GuidLayout(excelLayout);

                        // Each sheet gets a fresh screen that holds only the filter selections for
                        // its own layout's database.
                        Screen sheetScreen = new Screen { ScreenName = screenName };
                        sheetScreen.Filters.Selections.Add(layout.CoreLayout.DatabaseName, filters.Selections[layout.CoreLayout.DatabaseName]);

                        ExcelUtilities.SetWorksheetScreen(worksheet, sheetScreen);

                        // Unlocks every cell before rendering starts.
                        worksheet.Cells.Locked = false;
                        // Rendering is anchored at cell (1, 1) of the sheet.
                        ExcelLayoutContext excellayoutcontex = ExcelLayoutContextExtensions.CreateNew(new IntPoint(1, 1), worksheet, layout.CoreLayout.DatabaseName, spreadData, m_isBasedOnPivotTable, wrapTextColumns, wrapHeaders, useExcelFormulas, workBook);

                        // Screen updating is off only during rendering and AutoFit, then switched
                        // back on.
                        workBook.Application.ScreenUpdating = false;
                        ExcelUtilities.DisplayResult(excellayoutcontex, true, layoutResp, filters, workBook, sheetScreen);
                        ExcelLayoutContextExtensions.AutoFit(excellayoutcontex, workBook);
                        workBook.Application.ScreenUpdating = true;

                        ExcelLayoutContextExtensions.UpdateNamedRange(excellayoutcontex, workBook);
                        ExcelLayoutContextExtensions.SaveAll(workBook);
                        excellayoutContexes.Add(excellayoutcontex);
                    }
                }
                
                // A second pass updates each context's named ranges once the whole workbook has
                // been built.
                foreach (ExcelLayoutContext layoutContext in excellayoutContexes)
                {
                    ExcelLayoutContextExtensions.UpdateNamedRange(layoutContext, workBook);
                }

                // Flags the workbook as generated and in need of sync.
                ExcelUtilities.SetWorkbookPropertyBinary(ExcelSharedUtilities.BOARDGENERATED_NEEDSSYNC, true, workBook);
                
                if (!string.IsNullOrEmpty(m_path))
                {
                    object missing = System.Type.Missing;
                    object filename = m_path; 

                    // For a path with no extension, both possible output files are deleted before
                    // saving; File.Delete does not throw when the file is absent.
                    if (string.IsNullOrEmpty(Path.GetExtension(m_path)))
                    {
                        File.Delete(m_path + ".xls");
                        File.Delete(m_path + ".xlsx");
                    }
                    else
                    {
                        File.Delete(m_path);
                    }

                    // Only an ".xls" extension, in any letter case, selects the Excel 8 format;
                    // every other extension, or none, saves as an Open XML workbook. For example
                    // "report.XLS" is saved with xlExcel8.
                    var fileFormat = ".xls".Equals(Path.GetExtension(m_path), StringComparison.OrdinalIgnoreCase) ? Microsoft.Office.Interop.Excel.XlFileFormat.xlExcel8 : Microsoft.Office.Interop.Excel.XlFileFormat.xlOpenXMLWorkbook;
                    workBook.SaveAs(filename, fileFormat, missing, missing, missing, false, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange, missing, missing, missing, missing, missing);

                    // An owned instance is quit; a passed instance only has this workbook closed
                    // without saving again, so it stays usable by the caller.
                    if (passedExcelInstance == null)
                    {
                        ExcelInstance.Quit();
                    }
                    else
                    {
                        workBook.Close(false, Type.Missing, Type.Missing);
                    }
                }

                ////cleanup
                while (Marshal.ReleaseComObject(worksheet) > 0) ;
                while (Marshal.ReleaseComObject(worksheets) > 0) ;
                while (Marshal.ReleaseComObject(workBook) > 0) ;
                // Each COM object is released until its count reaches zero; a passed application
                // is left to its owner.
                if (passedExcelInstance == null)
                {
                    while (Marshal.ReleaseComObject(ExcelInstance) > 0) ;
                }
                
                
                ExcelInstance = null;
                workBook = null;
                worksheets = null;
                worksheet = null;

                // Forces collection so the runtime wrappers of the released COM objects are
                // finalized now.
                GC.Collect();

            }
            catch (Exception ex)
            {
                // On failure, only an owned, hidden (save-mode) instance is quit; the error is
                // shown in a message box and not rethrown.
                if (passedExcelInstance == null && ExcelInstance != null && !string.IsNullOrEmpty(m_path))
                {
                    ExcelInstance.Quit();
                }
                BoardMessageBox.Show(ex.Message);
            }
            finally
            {
                currentThread.CurrentCulture = originalCulture;
            }
        }
        #endregion PUBLIC

        #region PRIVATE
        /// <summary>
        /// Produces the filters for the export: a XAML clone with its pages cleared receives
        /// selections converted from a second, editable clone of the pages. The tuner picks from
        /// each layout control's container replace the page selection for their entity, and the
        /// current master selection then overrides selections per entity.
        /// </summary>
        private static ClientFilters GetFiltersForExcelFromScreen(Screen originalScreen)
        {
            ClientFilters outputFilters = Cloner.XamlClone<ClientFilters>(originalScreen.Filters);
            outputFilters.Pages.Clear();
            ClientFilters screenFilters = Cloner.Clone(originalScreen.Filters);

            // Any exception while walking the controls is swallowed, so the export goes on with
            // whatever page selections were gathered.
            try
            {
                foreach (IBoardToolboxControlWithLayout layoutControlWithAto in originalScreen.PageDesigner.AllChildren.OfType<IBoardToolboxControlWithLayout>())
                {
                    if (layoutControlWithAto != null)
                    {
                        IATOContainer myContainer = layoutControlWithAto.GetMyATOContainer();
                        if (myContainer != null)
                        {
                            IEnumerable<ITunerState> tuners = myContainer.Tuners;
                            if (tuners != null)
                            {
                                foreach (ITunerState tuner in tuners)
                                {
                                    if (tuner.SelectedElement != null)
                                    {
                                        // A tuner's pick becomes a one-element ID selection on the
                                        // tuner's selected entity.
                                        UserSelection userSelection = new UserSelection(tuner.SelectedEntity, UserSelectionMode.ID);
                                        userSelection.ElementsList.Add(new UserSelectionElement(tuner.SelectedElement));

                                        // An existing page selection on the same entity is removed
                                        // first, so each entity keeps one page selection; a
                                        // database with no list gets a new one.
                                        if (screenFilters.Pages[tuner.DataBaseName] != null)
                                        {
                                            var temporaryUserSelection = screenFilters.Pages[tuner.DataBaseName].FirstOrDefault(p => p.EntityIdx == tuner.SelectedEntityIdx);
                                            if (temporaryUserSelection != null)
                                                screenFilters.Pages[tuner.DataBaseName].Remove(temporaryUserSelection);

                                        }
                                        else
                                        {
                                            screenFilters.Pages[tuner.DataBaseName] = new List<UserSelection>();
                                        }
                                        screenFilters.Pages[tuner.DataBaseName].Add(userSelection);

                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            // Page selections from screenFilters are turned into selections on outputFilters.
            outputFilters = screenFilters.ConvertPagesIntoSelects(outputFilters);


            // Master overrides apply only when the screen has a master and a current master
            // selection.
            if (originalScreen.MasterGuid != Guid.Empty)
            {
                if (originalScreen.CurrentMasterSelection != null)
                {
                    foreach (LayoutEntityByPage entity in originalScreen.CurrentMasterSelection.EntitiesByPage)
                    {
                        string database = originalScreen.CurrentMasterSelection.Database;
                        UserSelection tmpUserSelection = null;

                        if (outputFilters.Selections[database] == null)
                        {
                            tmpUserSelection = new UserSelection(entity.EntityIdx, UserSelectionMode.ID);
                        }
                        else
                        {
                            // Any selection already on the master's entity is removed, so the
                            // master's current element replaces it; for example entity 5 with
                            // elements {a, b} ends up with only the current element.
                            var tmpUserSelections = outputFilters.Selections[database];

                            tmpUserSelection = tmpUserSelections.FirstOrDefault(pgr => pgr.EntityIdx == entity.EntityIdx);
                            if (tmpUserSelection != null)
                                outputFilters.Selections[database].Remove(tmpUserSelection);
                        }


                        UserSelection currentMasterSelection = new UserSelection(entity.EntityIdx, UserSelectionMode.ID);
                        currentMasterSelection.ElementsList.Add(new UserSelectionElement(entity.CurrentElementIdx));

                        // Makes sure the database has a non-null selection list before the master
                        // selection is added.
                        if (!outputFilters.Selections.ContainsKey(database))
                            outputFilters.Selections.Add(database, new List<UserSelection>());
                        else if (outputFilters.Selections[database] == null)
                            outputFilters.Selections[database] = new List<UserSelection>();

                        outputFilters.Selections[database].Add(currentMasterSelection);
                    }
                }
            }

            return outputFilters;
        }
        #endregion PRIVATE
    }
}
