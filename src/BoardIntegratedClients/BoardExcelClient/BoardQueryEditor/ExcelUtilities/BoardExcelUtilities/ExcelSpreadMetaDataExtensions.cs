/*
 * Rebuilds a sheet's drill-down rows after data entry, and inserts new drill-down blocks under a
 * chosen row. FillValuesFromDataEntry drives the flow: it writes the main layout response into
 * metaData.Values and caches each drill block's formatted rows in RowDrillGroups. For each cached
 * row that has a drill action, it then re-runs the drill through CreateDrillLayoutAndExecute,
 * whose server query is narrowed by ModifyFiltersForDrill. Finally the cached blocks are spliced
 * back into Values and parent rows get a "[Drill by: ...]" label suffix. Values, Rows,
 * RowDrillGroups and LockedCells are shared state whose row positions must stay aligned across
 * these steps.
 */
using BoardBaseClasses;
using BoardSharedStructures;
using BoardUtilities;
using Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BoardExcelUtilities
{
  public static class ExcelSpreadMetaDataExtensions
  {
    public static void CreateDrillLayoutAndExecute(this ExcelSpreadMetaData metaData, int row, int entityDrillBy,
      Microsoft.Office.Interop.Excel.Worksheet ws, Microsoft.Office.Interop.Excel.Workbook wb)
    {
      List<LayoutEntityByPage> layoutEntities = metaData.CreateListDrillDownFrom(row);
      LayoutResponse layoutResponse = new LayoutResponse();
      Layout layout;
      // Rows is indexed with row - 1. A drill row starts from a copy of its own block's core
      // layout, so nested drills build on that block; any other row drills from the sheet's main
      // layout.
      if(metaData.Rows[row - 1] is DrillSpreadRowDescription)
      {
        layout = new ExcelLayout();
        layout.CoreLayout = ((DrillSpreadRowDescription)metaData.Rows[row - 1]).GuidLayout.Layout.CoreLayout;
        layout = GenericSpreadMetaData.ModifyLayoutForDrilldown(layoutEntities, layout, entityDrillBy);
      }
      else layout = GenericSpreadMetaData.ModifyLayoutForDrilldown(layoutEntities, metaData.Layout.Layout, entityDrillBy);

      ClientFilters clientFilters = ExcelUtilities.GetFiltersToUse(wb, ws);
      // The selections added here restrict the query to the column elements shown in the sheet.
      metaData.ModifyFiltersForDrill(clientFilters);
      // ColShowAll is forced on the drill layout before it is sent.
      layout.CoreLayout.ColShowAll = true;
      try
      {
        layoutResponse =
          BoardServerInterface.BoardServerInterface.ExecuteLayoutToSpread(layout.CoreLayout, Guid.Empty,
            metaData.Layout.Layout.CoreLayout.DatabaseName, clientFilters, new BoardServerInterface.ServerActions.ActionSource(BoardServerInterface.ServerActions.ContextType.Viewer, BoardContext.Current.CurrentScreen.Guid),
            "Excel", null, BoardContext.Current.CurrentScreen.Guid);
      }
      catch(Exception ex)
      {
        BoardSharedStructures.ExceptionManagement.ManageError(ex);
        // On a server failure the error is reported and no rows are inserted, so Values and
        // LockedCells are left as they were.
        return;
      }
      if(layoutResponse == null)
        return;

      string drillByEntity = BoardContext.Current.GetDataDictionary(metaData.Layout.Layout.CoreLayout.DatabaseName).GetEntity(entityDrillBy).Description;
      metaData.InsertSpreadRowDrillDownLayout(row, layoutResponse, layout, drillByEntity);

      if(metaData.LockedCells != null)
      {
        if(layoutResponse.CellsInfo != null)
        {
          // The lock matrix is sized to Values after the drill rows are inserted. Cells flagged
          // IsLocked in the response are marked 1, and all other cells stay 0.
          byte[,] newLocked = new byte[metaData.Values.GetLength(0), metaData.Values.GetLength(1)];
          foreach(CellInfo info in layoutResponse.CellsInfo)
          {
            if(info.IsLocked)
              newLocked[info.Row, info.Column] = 1;

          }
          metaData.InsertLockedCells(row, newLocked);
        }
        else
          metaData.InsertEmptyLockedCells(row, layoutResponse.Values.GetUpperBound(0), layoutResponse.Values.GetUpperBound(1));

      }
    }

    public static void ModifyFiltersForDrill(this ExcelSpreadMetaData metaData, ClientFilters filters)
    {
      Dictionary<int, UserSelection> drillSelections = new Dictionary<int, UserSelection>();
      // Groups element indices by entity into one Include selection per entity, and skips columns
      // whose EntityIdx is 0. For example, columns (3,5), (3,5), (3,7) give a single selection for
      // entity 3 with elements 5 and 7.
      foreach(ValueSpreadColDescription col in metaData.Cols.OfType<ValueSpreadColDescription>())
      {
        if(col.EntityIdx != 0)
        {
          if (!drillSelections.ContainsKey(col.EntityIdx))
            drillSelections.Add(col.EntityIdx, new UserSelection(col.EntityIdx, UserSelectionMode.Include));

          var elements = drillSelections[col.EntityIdx].ElementsList;
          if(!elements.Any(i => i.ElementIdx == col.ElementIdx))
            drillSelections[col.EntityIdx].ElementsList.Add(new UserSelectionElement(col.ElementIdx));
        }
      }

      // A null selection list for the database is replaced before AddRange, so the drill
      // selections are appended to any existing ones.
      if(filters.Selections[metaData.Database] == null)
        filters.Selections[metaData.Database] = new List<UserSelection>();

      filters.Selections[metaData.Database].AddRange(drillSelections.Values);
    }

    public static void FillValuesFromDataEntry(this ExcelSpreadMetaData metaData, SortedDictionary<int, LayoutResponse> layoutResponses,
      bool pivotTableMode, bool useExcelFormulas, Microsoft.Office.Interop.Excel.Worksheet ws, Workbook wb, NamedRange namedRange)
    {
      FillValuesFromGroupChangedCells(metaData, layoutResponses, pivotTableMode, useExcelFormulas, namedRange);

      // The keys are copied first because the loop removes and recreates drill rows, which changes
      // RowDrillGroups while it is being walked.
      List<int> drillKeys = new List<int>();
      foreach(int key in metaData.RowDrillGroups.Keys)
      {
        drillKeys.Add(key);
      }
      for(int i = 0; i < drillKeys.Count; i++)
      {
        int row = drillKeys[i];
        int entityDrillBy = -1;
        // A value row inside Values takes the first drill action, keyed 0. A drill row takes the
        // action for its own DrillLevel. Any other row keeps -1 and is not re-drilled.
        if(metaData.Rows[row - 1] is ValueSpreadRowDescription && row < metaData.Values.GetUpperBound(0) + 1)
          entityDrillBy = ((ContinueDrillDownAction)metaData.Layout.Layout.DrillDownActions[0]).Entity;
        else if(metaData.Rows[row - 1] is DrillSpreadRowDescription && metaData.Layout.Layout.DrillDownActions.ContainsKey(((DrillSpreadRowDescription)metaData.Rows[row - 1]).DrillLevel))
          entityDrillBy = ((ContinueDrillDownAction)metaData.Layout.Layout.DrillDownActions[((DrillSpreadRowDescription)metaData.Rows[row - 1]).DrillLevel]).Entity;

        if(entityDrillBy != -1)
        {
          // Locked cells are removed before the rows themselves, so both structures shrink at the
          // same positions.
          if(metaData.LockedCells != null)
            metaData.RemoveLockedCells(row);

          metaData.RemoveSpreadRowDrillDown(row);
          ExcelSpreadMetaDataExtensions.CreateDrillLayoutAndExecute(metaData, row, entityDrillBy, ws, wb);
        }
      }

      FillValuesFromRowDrillGroups(metaData);

      RefreshLabels(metaData);
    }

    private static void RefreshLabels(this ExcelSpreadMetaData metaData)
    {
      if(metaData.ExistDrillRegion())
      {
        // The "[Drill by:" suffix and the character before it are stripped before the new one is
        // appended, so repeated refreshes don't stack suffixes. For example, "Sales [Drill by:
        // City]" gives IndexOf 6, and Substring(0, 5) leaves "Sales".
        for(int i = 1; i <= metaData.Rows.Count; i++)
        {
          if(metaData.IsRowParentOfDrillRegion(i))
          {
            foreach (int col in metaData.GetLabelColumn(useVisiblePositions: false))
            {
              if(metaData.Values[i, col].ToString().Contains("[Drill by:"))
                metaData.Values[i, col] = metaData.Values[i, col].ToString().Substring(0, metaData.Values[i, col].ToString().IndexOf("[Drill by:") - 1).ToString();
              metaData.Values[i, col] = metaData.Values[i, col] + " [Drill by: " + metaData.GetDrillByEntityNameFromParentRow(row: i, getEntityNameFunc: (string dbName, int idx) => BoardContext.Current.GetDataDictionary(dbName).GetEntity(idx)) + "]";
            }
          }
        }
      }
    }

    private static void FillValuesFromGroupChangedCells(this ExcelSpreadMetaData metaData, SortedDictionary<int, LayoutResponse> layoutResponses,
      bool pivotTableMode, bool useExcelFormulas, NamedRange namedRange)
    {
      BoardUtilities.Globalization.WinLocalizer localizer = new BoardUtilities.Globalization.WinLocalizer();
      // A SortedDictionary yields key 0, the main layout, before any drill-row keys.
      foreach(var singleLayoutResponse in layoutResponses)
      {
        LayoutResponse layoutResponse = singleLayoutResponse.Value;
        object[,] values = new object[layoutResponse.Values.GetUpperBound(0) + 1, layoutResponse.Values.GetUpperBound(1) + 1];
        if(singleLayoutResponse.Key == 0)
        {
          try
          {
            metaData.ExecuteLayout(localizer, singleLayoutResponse.Value, metaData.Layout.Layout.CoreLayout, pivotTable: false, dynamic: true, pivotTableMode, useExcelFormulas, namedRange.Start.Row, namedRange.Start.Col);
          }
          catch(BoardSharedStructures.BoardClientException e)
          {
            // A client error is shown, but formatting and drill reinsertion still run on whatever
            // ExecuteLayout left in Values.
            BoardUtilities.BoardMessageBox.Show(e.Message, showTrace: false);
          }

          metaData.ValuesFormatterToExcel(pivotTableMode);
          foreach(var group in metaData.RowDrillGroups)
          {
            // Each cached drill block is inserted after index group.Key - 1.
            metaData.Values = ExcelSpreadMetaData.ArrayInsertRow(metaData.Values, group.Value, group.Key - 1);
          }
        }
        else
        {
          if(metaData.Rows[singleLayoutResponse.Key] is DrillSpreadRowDescription)
          {
            values = metaData.FormatArrayValues(localizer, layoutResponse, metaData.Layout.Layout.CoreLayout);
            // Trims the leading rows of the drill response, from index 0 to 1, before the labels
            // are indented one level.
            values = ExcelSpreadMetaData.ArrayRemoveRow(values, 0, 1);
            values = metaData.ArrayLabelInsertIndentation(values, 1, singleLayoutResponse.Key - 1);
            // The last formatted row is copied into the parent row and then dropped, so the cached
            // block holds only the detail rows.
            metaData.UpdateParentRowDrillGroup(singleLayoutResponse, values);
            values = ExcelSpreadMetaData.ArrayRemoveLastRow(values);
            // An existing cache entry for the same row is replaced, not duplicated.
            if(metaData.RowDrillGroups.ContainsKey(singleLayoutResponse.Key))
              metaData.RowDrillGroups.Remove(singleLayoutResponse.Key);

            metaData.RowDrillGroups.Add(singleLayoutResponse.Key, values);
          }
        }
      }
    }

    private static void FillValuesFromRowDrillGroups(this ExcelSpreadMetaData metaData)
    {
      List<int> drillKeysToExclude = new List<int>();
      foreach(var row in metaData.RowDrillGroups)
      {
        // A block's current end row is its key plus its upper row bound. Nested blocks starting
        // inside that span extend the end by their row count. For example, a block at 10 with 3
        // rows ends at 12; a nested 2-row block at 11 moves the end to 14 and is marked excluded.
        int rowToRemove = row.Key + row.Value.GetUpperBound(0);
        foreach(int key in metaData.RowDrillGroups.Keys)
        {
          if(key > row.Key && rowToRemove > key)
          {
            rowToRemove = rowToRemove + metaData.RowDrillGroups[key].GetUpperBound(0) + 1;
            drillKeysToExclude.Add(key);
          }
        }

        // An excluded block is not removed separately, because its rows went out with the
        // enclosing block; it is still reinserted below.
        if(!drillKeysToExclude.Contains(row.Key))
          metaData.Values = ExcelSpreadMetaData.ArrayRemoveRow(metaData.Values, row.Key, rowToRemove);


        metaData.Values = ExcelSpreadMetaData.ArrayInsertRow(metaData.Values, row.Value, row.Key - 1);

      }
    }

    private static void UpdateParentRowDrillGroup(this ExcelSpreadMetaData metaData, KeyValuePair<int, LayoutResponse> singleLayoutResponse, object[,] formattedValues)
    {
      // Cols index i corresponds to Values column i + 1, and label columns are skipped. The parent
      // row is the drill row's GuidLayout.ID - 1.
      for(int i = metaData.Values.GetLowerBound(1); i < metaData.Values.GetUpperBound(1); i++)
      {
        if(!(metaData.Cols[i] is LabelSpreadColDescription))
        {
          metaData.Values[((DrillSpreadRowDescription)metaData.Rows[singleLayoutResponse.Key]).GuidLayout.ID - 1, i + 1] = formattedValues[formattedValues.GetUpperBound(0), i + 1];
          if(metaData.Rows[((DrillSpreadRowDescription)metaData.Rows[singleLayoutResponse.Key]).GuidLayout.ID - 1] is DrillSpreadRowDescription)
          {
            // When the parent is itself a drill row, the loop walks upward to the nearest drill
            // row with a lower DrillLevel. It writes the same value into that ancestor's cached
            // block at OriginalPosition - 2, then stops at the first match.
            for(int j = singleLayoutResponse.Key - 1; j > 0; j--)
            {
              if(metaData.Rows[j] is DrillSpreadRowDescription && ((DrillSpreadRowDescription)metaData.Rows[j]).DrillLevel < ((DrillSpreadRowDescription)metaData.Rows[singleLayoutResponse.Key]).DrillLevel
                && formattedValues.GetUpperBound(1) >= i + 1)
              {
                int positionToUpdate = ((DrillSpreadRowDescription)metaData.Rows[j]).OriginalPosition - 1;
                metaData.RowDrillGroups[((DrillSpreadRowDescription)metaData.Rows[j]).GuidLayout.ID][positionToUpdate - 1, i + 1] = formattedValues[formattedValues.GetUpperBound(0), i + 1];
                break;
              }
            }
          }
        }

      }
    }
  }
}
