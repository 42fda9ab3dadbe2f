/*
 * Builds an Excel workbook through COM interop with one worksheet per layout, then either leaves
 * Excel open and visible or saves the workbook to a file. The constructor stores the layouts,
 * optional precomputed responses and the save path, and Generate does the work. Generate creates
 * or reuses an Excel Application and makes the sheet count match the layout count. For each layout
 * it gets a response (supplied, or fetched from the server as pivot-table or spread data), lets
 * ExcelSpreadMetaData turn it into a value array, writes that array into the sheet and autofits
 * the columns. The thread culture is en-US during generation and is restored afterwards.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using BoardServerInterface;
using BoardServerInterface.ServerActions;
using BoardUtilities;
using BoardUtilities.Globalization;
using BoardSharedStructures;
using BoardBaseClasses;
using Microsoft.Office.Interop.Excel;
using Procedures;

namespace BoardClientLibrary
{
	public class ExcelDocumentGenerationSimplified
	{
		/// <summary>
		/// Each entry becomes one worksheet, in list order; null entries leave their sheet
		/// untouched.
		/// </summary>
		private readonly List<Layout> m_layouts;
		/// <summary>
		/// Optional responses indexed in parallel with m_layouts; when present it must be at least
		/// as long, and a null entry falls back to a server call.
		/// </summary>
		private readonly List<LayoutResponse> m_layoutResponses;
		private readonly bool m_isBasedOnPivotTable;

		/// <summary>
		/// Null when no path was given, which makes Generate show Excel instead of saving.
		/// </summary>
		private readonly string m_path;

		/// <summary>
		/// Quits the given instance and returns the id of the process whose main window handle
		/// equals Excel's Hwnd. Indexing the first match throws if no process matches.
		/// </summary>
		public static int CloseExcelInstance(object passedExcelInstance)
		{
			Application excelInstance = (Application)passedExcelInstance;
			excelInstance.Visible = true;
			int hWnd = excelInstance.Hwnd;
			int processIdHWND = Process.GetProcesses().Where(p => p.MainWindowHandle.ToInt32() == hWnd).ToList()[0].Id;
			excelInstance.Quit();
			GC.Collect();
			GC.Collect();
			return processIdHWND;
		}

		public object GetExcelInstance()
		{
			// Creates the COM object for the fixed CLSID; the cast throws if the object is not an
			// Excel Application.
			Type excelType = Type.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046"));
			return (Application)Activator.CreateInstance(excelType);
		}

		public ExcelDocumentGenerationSimplified(List<Layout> layouts, bool isBasedOnPivotTable, string path)
			: this(layouts, null, isBasedOnPivotTable, path)
		{ }

		public ExcelDocumentGenerationSimplified(List<Layout> layouts, List<LayoutResponse> layoutResposes,
			bool isBasedOnPivotTable, string path)
		{
			if (!string.IsNullOrEmpty(path))
			{
				m_path = Utils.ParseFilePath(path, null);
			}
			m_layouts = layouts;
			m_layoutResponses = layoutResposes;
			m_isBasedOnPivotTable = isBasedOnPivotTable;
		}

		public void Generate(bool useExcelFormulas)
		{
			Generate(null, useExcelFormulas);
		}

		public void Generate(object passedExcelInstance, bool useExcelFormulas)
		{
			Thread currentThread = Thread.CurrentThread;
			CultureInfo currentCulture = currentThread.CurrentCulture;
			Application excelInstance = null;
			try
			{
				currentThread.CurrentCulture = new CultureInfo("en-US");
				Workbook workbook = null;
				Sheets sheets = null;
				Worksheet worksheet = null;
				if (passedExcelInstance == null)
				{
					excelInstance = (Application)GetExcelInstance();
				}
				else
				{
					excelInstance = (Application)passedExcelInstance;
				}
				if (string.IsNullOrEmpty(m_path))
				{
					excelInstance.Visible = true;
				}
				else
				{
					excelInstance.Visible = false;
				}
				excelInstance.UserControl = true;
				workbook = excelInstance.Workbooks.Add(Type.Missing);
				sheets = excelInstance.Worksheets;
				// Sheets are removed from the front or inserted before sheet 1 until the counts
				// match. For example, three sheets and one layout take two deletions.
				if (excelInstance.Sheets.Count > m_layouts.Count)
				{
					while (excelInstance.Sheets.Count > m_layouts.Count)
					{
						worksheet = (Worksheet)sheets[1];
						worksheet.Delete();
					}
				}
				if (excelInstance.Sheets.Count < m_layouts.Count)
				{
					while (excelInstance.Sheets.Count < m_layouts.Count)
					{
						workbook.Sheets.Add(Type.Missing, sheets[1], 1, XlSheetType.xlWorksheet);
					}
				}
				for (int ws = 0; ws < m_layouts.Count; ws++)
				{
					Layout currentLayout = m_layouts[ws];
					LayoutResponse layoutResponse = m_layoutResponses == null ? null : m_layoutResponses[ws];
					if (currentLayout != null)
					{
						// Worksheet indexes are 1-based, so the first layout maps to sheet 1.
						worksheet = (Worksheet)sheets[m_layouts.IndexOf(currentLayout) + 1];
						if (string.IsNullOrEmpty(currentLayout.CoreLayout.Title))
						{
							worksheet.Name = "Layout " + (m_layouts.IndexOf(currentLayout) + 1);
						}
						else
						{
							// Excel rejects some titles as sheet names, and such a title falls
							// back to the numbered name.
							try
							{
								worksheet.Name = currentLayout.CoreLayout.Title;
							}
							catch
							{
								worksheet.Name = "Layout " + (m_layouts.IndexOf(currentLayout) + 1);
							}
						}
						ExcelSpreadMetaData metaData = new ExcelSpreadMetaData();
						Layout excelLayout = new ExcelLayout();
						excelLayout.CoreLayout = currentLayout.CoreLayout;
						metaData.Layout = new GuidLayout(excelLayout, 0);
						LayoutResponse response = new LayoutResponse();
						if (layoutResponse != null)
						{
							response = layoutResponse;
						}
						else if (m_isBasedOnPivotTable)
						{
							// The clone lets the totals and change flags be switched off for the
							// pivot query without altering the caller's layout.
							CoreLayout clonedLayoutForPivotTable =
								Cloner.Clone<CoreLayout>(currentLayout.CoreLayout);
							clonedLayoutForPivotTable.DownTotal = false;
							foreach (KeyValuePair<Guid, Block> block in clonedLayoutForPivotTable.Blocks)
							{
								block.Value.RowTotal = false;
								block.Value.AllowChanges = false;
							}
							response =
								BoardServerInterface.BoardServerInterface.ExecuteLayoutToPivotTable(
									clonedLayoutForPivotTable,
									clonedLayoutForPivotTable.DatabaseName,
									BoardContext.Current.CurrentScreen.Filters,
									new ActionSource(ContextType.EventInvokedByUser,
										BoardContext.Current.CurrentScreen.Guid), "Excel", null,
									BoardContext.Current.CurrentScreen.Guid);
						}
						else
						{
							response =
								BoardServerInterface.BoardServerInterface.ExecuteLayoutToSpread(
									currentLayout.CoreLayout, Guid.Empty,
									currentLayout.CoreLayout.DatabaseName,
									BoardContext.Current.CurrentScreen.Filters,
									new ActionSource(ContextType.EventInvokedByUser,
										BoardContext.Current.CurrentScreen.Guid), "Excel", null,
									BoardContext.Current.CurrentScreen.Guid);
						}
						// A BoardClientException is only shown, and the sheet is still filled from
						// whatever metaData holds.
						try
						{
							metaData.ExecuteLayout(new WinLocalizer(), response, currentLayout.CoreLayout, 
								true, true, true, m_isBasedOnPivotTable,
								useExcelFormulas, 1, 1);
						}
						catch (BoardClientException boardClientEx)
						{
							BoardMessageBox.Show(boardClientEx.Message, false);
						}
						metaData.ValuesFormatterToExcel(m_isBasedOnPivotTable);
						metaData.FormatLabelCells(m_isBasedOnPivotTable);
						// The target range is sized from the value array. A zero-based array with
						// upper bounds 9 and 4 gives rows 1 to 10 and columns 1 to 5.
						Range range = (Range)worksheet.Cells.Range[worksheet.Cells[1, 1],
							worksheet.Cells[metaData.Values.GetUpperBound(0) + 1,
								metaData.Values.GetUpperBound(1) + 1]];
						range.Value2 = metaData.Values;
						if (!m_isBasedOnPivotTable)
						{
							// Removes the first Column from the Data Sheets.
							worksheet.Cells.Range[worksheet.Cells[1, 1], worksheet.Cells[1, 1]]
								.EntireColumn.Delete(XlDeleteShiftDirection.xlShiftToLeft);
						}
						// Only the first row of the written range is used, but AutoFit applies to
						// each entire column it spans.
						Range cellsToBeSeen = (Range)range.Range[range.Cells[1, 1],
							range.Cells[1, range.Columns.Count]];
						cellsToBeSeen.EntireColumn.AutoFit();
					}
				}
				if (!String.IsNullOrEmpty(m_path))
				{
					object missing = Type.Missing;
					object filePath = m_path;
					// Without an extension, either saved format could exist, so both candidates
					// are deleted before saving.
					if (string.IsNullOrEmpty(Path.GetExtension(m_path)))
					{
						File.Delete(m_path + ".xls");
						File.Delete(m_path + ".xlsx");
					}
					else
					{
						File.Delete(m_path);
					}
					XlFileFormat fileFormat = XlFileFormat.xlWorkbookNormal;
					((_Workbook)workbook).SaveAs(filePath, fileFormat,
						missing, missing, missing, false, XlSaveAsAccessMode.xlNoChange, missing,
						missing, missing, missing, missing);
					// An instance created here is quit. A caller's instance stays running, and
					// only its workbook is closed without saving again.
					if (passedExcelInstance == null)
					{
						excelInstance.Quit();
					}
					else
					{
						((_Workbook)workbook).Close(false,
							Type.Missing, Type.Missing);
					}
				}
				excelInstance = null;
				workbook = null;
				sheets = null;
				worksheet = null;
				GC.Collect();
			}
			catch(Exception ex)
			{
				// Excel is quit on failure only if it was created here and hidden for saving; a
				// visible instance is left open for the user.
				if (passedExcelInstance == null && excelInstance != null && !String.IsNullOrEmpty(m_path))
				{
					excelInstance.Quit();
				}
				BoardMessageBox.Show(ex.Message);
			}
			finally
			{
				// The original culture is restored on every path, including after errors.
				currentThread.CurrentCulture = currentCulture;
			}
		}
	}
}
