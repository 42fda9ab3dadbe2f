/*
 * Turns client layouts into displayed values and UI states, checks layouts before they run,
 * rewrites them for drill-downs and axis edits, and resolves Selection_Ex text in titles and block
 * headings. Display values go through GetValueToDisplay, GetValueFromResult, GetCubeId,
 * GetCubeValue and GetStringValue. The resulting string, or "N/A" when there is none, feeds
 * GetVisibility, GetIsEnabled, GetOpacityFromTransparency and TryExecuteActionFromLayout.
 * CheckConsistency is a lazy iterator whose first yielded container is the verdict, and
 * IsExecutable and GetStopLightStatus read only that item. The only shared state is a static lock
 * that serialises per-block layout analysis during consistency checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using BoardSharedStructures;
using BoardUtilities;
using System.Collections.ObjectModel;
using BoardBaseClasses;
using LayoutAnalysis;
using BoardSharedStructures.Security;
using BoardUtilities.Globalization;
using System.Windows.Media;
using System.Text.RegularExpressions;

namespace BoardClientLibrary
{
  using Procedures;

  public static class LayoutUtilities
  {
    /// <summary>
    /// Static, so every thread running CheckConsistency shares it; it serialises the
    /// LayoutAnalysis.GetLayoutAnalysisBlock calls in the warning pass.
    /// </summary>
    private static readonly object layoutAnalysisLock = new object();

    #region methods

    /// <summary>
    /// Builds the set of entity indexes to trace and passes it to GetLayoutAnalysisAll. The set
    /// holds every tuner, plus the master selection's page entities when that selection applies.
    /// Because it is a HashSet, duplicates collapse: tuners {3,5} and master page entities 5 and 7
    /// give {3,5,7}.
    /// </summary>
    public static Dictionary<Guid, LayoutBlockParams> GetLayoutAnalysis(Guid controlID, CoreLayout coreLayout, MasterSelection ms, ICollection<int> tuners, ClientFilters clientFilters, DataDictionary dataDictionary)
    {
      var traces = new HashSet<int>();
      traces.AddRange(tuners);
      // The master selection is skipped when it belongs to another database than the layout, or
      // when its MasterGuid equals controlID.
      if (ms != null && ms.Database == coreLayout.DatabaseName && ms.MasterGuid != controlID)
      {
        traces.AddRange(ms.EntitiesByPage.Select(x => x.EntityIdx));
      }
      return LayoutAnalysis.LayoutAnalysis.GetLayoutAnalysisAll(dataDictionary, coreLayout, clientFilters, traces.ToList());
    }

    /// <summary>
    /// A null layout yields an empty dictionary instead of an analysis. When dd is not supplied,
    /// the current context's data dictionary for the layout's database is used.
    /// </summary>
    public static Dictionary<Guid, LayoutBlockParams> GetLayoutAnalysis(Guid controlID, Layout layout, MasterSelection ms, ICollection<int> tuners, ClientFilters clientFilters, DataDictionary dd = null)
    {      
      if (layout == null)
      {
        return new Dictionary<Guid, LayoutBlockParams>();
      }
      return GetLayoutAnalysis(controlID, layout.CoreLayout, ms, tuners, clientFilters, (dd) ?? BoardContext.Current.GetDataDictionary(layout.CoreLayout.DatabaseName));
    }

    /// <summary>
    /// Only a ValueControlLayout with a LayoutParameterCube counts as an action-value layout. Its
    /// parameter value becomes NavigateUrl and is looked up as a screen key. It is then matched by
    /// description against the capsule's procedures and after that against the database procedures,
    /// and a database match replaces the capsule match. A blank or "N/A" value returns
    /// IsActionValueLayout true with no targets set.
    /// </summary>
    public static ActionValues TryExecuteActionFromLayout(this Layout layout, LayoutResponse response, Capsule currentCapsule, string dbName, Func<List<string>> databaseProceduresGetter)
    {
      var layoutValueControl = layout as ValueControlLayout;

      // Practically all layouts should match this criteria.
      // The only ones who should not are the Display Layouts of Actions
      // IF they are TABLE, MATRIX or COCKPIT with one cell.
      // Then they should pass through the next if.
      // With the result of being an ActionValueLayout.
      ActionValues actionValues = new ActionValues() { IsActionValueLayout = false };
      if (layoutValueControl != null && layoutValueControl.LayoutParameterCube != null)
      {
        actionValues.IsActionValueLayout = true;
        // GetValueToDisplay never returns null or empty because it substitutes "N/A", so "N/A" has
        // to be tested explicitly here.
        string valueToDisplay = GetValueToDisplay(layoutValueControl, response, ValueToDisplayEnum.LayoutParameter);
        if (!string.IsNullOrWhiteSpace(valueToDisplay) && valueToDisplay != "N/A")
        {
          actionValues.NavigateUrl = valueToDisplay;
          actionValues.ScreenId = currentCapsule.ScreenList.GetKey(valueToDisplay);

          // The first capsule procedure whose Description equals the value is kept; the break
          // stops a later duplicate from replacing it.
          foreach (var procedure in currentCapsule.ProceduresList)
          {
            if (procedure.Description == valueToDisplay)
            {
              actionValues.CoreProcedure = procedure;
              break;
            }
          }
          // The getter is invoked on every call that reaches this point, so the database procedure
          // list is fetched again each time.
          var coreProcedure = GetCoreProcedure(databaseProceduresGetter.Invoke(), valueToDisplay, dbName);

          if (coreProcedure != null)
          {
            actionValues.CoreProcedure = coreProcedure;
          }

          return actionValues;
        }
      }

      return actionValues;
    }

    /// <summary>
    /// Each server entry is either "name" or "name#!!#description", and only the description is
    /// compared with valueToDisplay. For example, "Refresh#!!#Reload data" against "Reload data"
    /// returns a CoreProcedure named "Refresh" with type MRU. A null list or no match returns null.
    /// </summary>
    public static CoreProcedure GetCoreProcedure(IEnumerable<string> dbProcedures, string valueToDisplay, string dbName)
    {
      const string descriptionSeparator = "#!!#";
      if (dbProcedures != null)
      {
        foreach (string serverProcedure in dbProcedures)
        {
          string procedureName;
          string procedureDescr = null;
          // The test is separatorIndex > 0, so a separator at position 0 counts as no separator:
          // the whole entry becomes the name and its description stays null.
          int separatorIndex = serverProcedure.IndexOf(descriptionSeparator);

					// Separator found, procedure name followed by description
          if (separatorIndex > 0)
          {
						// Procedure name
            procedureName = serverProcedure.Substring(0, separatorIndex);

						// Procedure description
            procedureDescr = serverProcedure.Substring(separatorIndex + descriptionSeparator.Length,
              serverProcedure.Length - separatorIndex - descriptionSeparator.Length);
          }
          else
          {
            // Without a description procedureDescr stays null, so this entry can match only a null
            // valueToDisplay.
            procedureName = serverProcedure;
          }

          if (procedureDescr == valueToDisplay)
          {
						return new CoreProcedure(procedureName, procedureDescr, dbName, ProcedureType.MRU);
          }
        }
      }

      return null;
    }

    /// <summary>
    /// Maps a null or empty internal result to the literal "N/A", which the visibility, enabled,
    /// opacity and action helpers treat as "no value".
    /// </summary>
    public static string GetValueToDisplay(this Layout layout, LayoutResponse response, ValueToDisplayEnum cube)
    {
      string result = GetInternalValueToDisplay(layout, response, cube);
      if (string.IsNullOrEmpty(result))
      {
        result = "N/A";
      }

      return result;
    }

    private static string GetInternalValueToDisplay(Layout layout, LayoutResponse response, ValueToDisplayEnum cube)
    {
      return GetValueFromResult(response, layout, cube);
    }

    /// <summary>
    /// Extension methods bind by static type, so the explicit casts are needed to reach the
    /// ValueControlLayout overloads, which alone know the Value and LayoutParameter cubes. The
    /// method returns null when the response, its Values or the cube id is missing, or when no cube
    /// value is found. Otherwise the value is formatted by GetStringValue.
    /// </summary>
    public static string GetValueFromResult(LayoutResponse result, Layout layout, ValueToDisplayEnum cube)
    {
      Guid cubeId;
      if (layout is ValueControlLayout)
      {
        cubeId = GetCubeId((ValueControlLayout)layout, cube);
      }
      else
      {
        cubeId = GetCubeId(layout, cube);
      }

			// The cube id is resolved first so that a Guid.Empty id, meaning the requested kind is
			// not configured, also ends here with null.
			if (result == null || result.Values == null || cubeId == Guid.Empty)
      {
        return null;
      }

      object currvalue = null;
      if (layout is ValueControlLayout)
      {
        currvalue = GetCubeValue((ValueControlLayout)layout, result, cubeId);
      }
      else
      {        
        currvalue = GetCubeValue(layout, result, cubeId);
      }

      if (currvalue == null)
      {
        return null;
      }

      return GetStringValue(currvalue, layout, cubeId);
    }

    /// <summary>
    /// Reads the last row of Values at the column that CoreLayout assigns to cubeId. For a two-row
    /// result that is row index 1.
    /// </summary>
    public static object GetCubeValue(this ValueControlLayout layout, LayoutResponse result, Guid cubeId)
    {
			if (result == null || result.Values == null || cubeId == Guid.Empty)
      {
        return null;
      }

      // Results with more than three rows return null, so this overload only reads small result
      // tables.
      if (result.Values.GetLength(0) > 3)
      {
        return null;
      }

      int columnPosition = layout.CoreLayout.GetColumnPositionInResult(cubeId, result);
      return result.Values[result.Values.GetLength(0) - 1, columnPosition];
    }

    /// <summary>
    /// Finds the column through SpreadColAttributes instead of CoreLayout. A null from this
    /// overload always means a missing response, an empty id or no attribute for the block. A found
    /// column with a null cell yields 0D instead.
    /// </summary>
    public static object GetCubeValue(this Layout layout, LayoutResponse result, Guid cubeId)
    {
			if (result == null || result.Values == null || cubeId == Guid.Empty)
			{
        return null;
      }

      var currentColIndex = 0;
      // An attribute for the block with LTVG type M is preferred; any attribute for the same block
      // is the fallback.
      var spreadColAttribute =
        result.SpreadColAttributes.FirstOrDefault(c => c != null && c.LTVGtype == LTVGenum.M && c.BlockID == cubeId) ??
        result.SpreadColAttributes.FirstOrDefault(c => c != null && c.BlockID == cubeId);

      if (spreadColAttribute != null)
      {
        currentColIndex = spreadColAttribute.ColInValues;
      }
      else
      {
        return null;
      }

      // Like the other overload, only the last row of the values grid is read.
      object currvalue = result.Values[result.Values.GetLength(0) - 1, currentColIndex];
      
       if (currvalue != null)
      {
        return currvalue;
      }
      return 0D;
    }

    /// <summary>
    /// Formats by runtime type under the current culture. A double uses the block's DecDigits as
    /// the "N" precision, so 1234.5 with DecDigits 2 gives "1,234.50" where comma is the group
    /// separator. An int uses group separators and no decimals. A DateTime becomes a short date,
    /// and anything else uses ToString.
    /// </summary>
    public static string GetStringValue(object objvalue, Layout layout, Guid cubeId)
    {
      if (objvalue is double)
      {
        // Reads CoreLayout.Blocks[cubeId], so for doubles cubeId must be a key of the layout's
        // block dictionary.
        return ((double)objvalue).ToString("N" + layout.CoreLayout.Blocks[cubeId].DecDigits);
      }
      if (objvalue == null)
      {
        return null;
      }
      if (objvalue is int)
      {
        return ((int)objvalue).ToString("N0");
      }
      if (objvalue is DateTime)
      {
        return ((DateTime)objvalue).ToShortDateString();
      }
      return objvalue.ToString();
    }

    /// <summary>
    /// Maps each ValueToDisplayEnum member to the matching cube id property. Any other member
    /// leaves Guid.Empty, which GetValueFromResult treats as no value.
    /// </summary>
    public static Guid GetCubeId(this ValueControlLayout layout, ValueToDisplayEnum cube)
    {
      Guid cubeId = Guid.Empty;
      switch (cube)
      {
        case ValueToDisplayEnum.Value:
          cubeId = layout.ValueCubeId;
          break;
        case ValueToDisplayEnum.LayoutParameter:
          cubeId = layout.LayoutParameterCubeId;
          break;
        case ValueToDisplayEnum.Visibility:
          cubeId = layout.VisibilityParameterCubeId;
          break;
        case ValueToDisplayEnum.Opacity:
          cubeId = layout.OpacityParameterCubeId;
          break;
        case ValueToDisplayEnum.Enabled:
          cubeId = layout.EnabledParameterCubeId;
          break;
      }

      return cubeId;
    }

    /// <summary>
    /// The base Layout knows only the visibility, opacity and enabled cubes, so Value and
    /// LayoutParameter give Guid.Empty here.
    /// </summary>
    public static Guid GetCubeId(this Layout layout, ValueToDisplayEnum cube)
    {
      Guid cubeId = Guid.Empty;
      switch (cube)
      {
        case ValueToDisplayEnum.Visibility:
          cubeId = layout.VisibilityParameterCubeId;
          break;
        case ValueToDisplayEnum.Opacity:
          cubeId = layout.OpacityParameterCubeId;
          break;
        case ValueToDisplayEnum.Enabled:
          cubeId = layout.EnabledParameterCubeId;
          break;
      }

      return cubeId;
    }

    /// <summary>
    /// Treats the displayed value as a number and counts an absolute value below 0.001 as zero. A
    /// non-zero value shows the layout, zero collapses it, and IsVisibilityInverse swaps both
    /// results. For example, "0.0004" collapses unless the flag is inverse. "N/A" behaves like
    /// zero, while null or blank text keeps the layout visible. Any other text must parse as a
    /// double under the current culture.
    /// </summary>
    public static Visibility GetVisibility(this Layout layout, string valueToDisplay)
    {
      if (!string.IsNullOrWhiteSpace(valueToDisplay) && valueToDisplay != "N/A")
      {
        // The tolerance absorbs rounding, so values like "0.0004" still count as zero.
        bool isZero = Math.Abs(double.Parse(valueToDisplay)) < 0.001;
        if (!isZero)
        {
          return
            layout.IsVisibilityInverse ?
            Visibility.Collapsed :
            Visibility.Visible;
        }
        return
          layout.IsVisibilityInverse ?
          Visibility.Visible :
          Visibility.Collapsed;
      }
      else if (valueToDisplay == "N/A")
      {
        return
          layout.IsVisibilityInverse ?
          Visibility.Visible :
          Visibility.Collapsed;
      }
      else
      {
        return Visibility.Visible;
      }
    }

    /// <summary>
    /// Uses the same zero test as GetVisibility: a non-zero value enables the layout and zero
    /// disables it, with IsEnabledInverse swapping the two. Unlike visibility, "N/A" and blank text
    /// both leave the layout enabled.
    /// </summary>
    public static bool GetIsEnabled(this Layout layout, string valueToDisplay)
    {
      if (!string.IsNullOrWhiteSpace(valueToDisplay) && valueToDisplay != "N/A")
      {
        bool isZero = Math.Abs(double.Parse(valueToDisplay)) < 0.001;
        if (!isZero)
        {
          return layout.IsEnabledInverse ? false : true;
        }
        return layout.IsEnabledInverse ? true : false;
      }
      else
      {
        return true;
      }
    }

    /// <summary>
    /// Treats the value as a percentage. The opacity is value/100, or (100-value)/100 when
    /// IsOpacityInverse is set, so "25" gives 0.25 or 0.75 when inverse. Blank, "N/A" or unparsable
    /// text gives full opacity 1. The result is not clamped, so "150" gives 1.5.
    /// </summary>
    public static double GetOpacityFromTransparency(this Layout layout, string valueToDisplay)
    {
      double opacity = 1;

      if (!string.IsNullOrWhiteSpace(valueToDisplay) && valueToDisplay != "N/A")
      {
        try
        {
          double transparency = double.Parse(valueToDisplay);
          opacity = (!layout.IsOpacityInverse) ? transparency / 100.0 : (100.0 - transparency) / 100.0;
        }
        catch
        {
          opacity = 1;
        }
      }
      else
      {
        return 1;
      }

      return opacity;
    }

    /// <summary>
    /// Takes the last-row value of the value cube's column, uses it to pick alert colours from the
    /// value cube's settings, and returns null for a null result or a value that does not parse.
    /// </summary>
    public static ColorCoding DetermineColorCoding(ValueControlLayout layout, LayoutResponse result)
    {
      if (result == null)
      {
        return null;
      }

      int columnPosition = layout.CoreLayout.GetColumnPositionInResult(layout.ValueCubeId, result);
      object currvalue = result.Values[result.Values.GetLength(0) - 1, columnPosition];

      // When the value cube names an alert-by block that exists in the layout and has a result
      // column, that column's value drives the colour instead.
      if (layout.ValueCube != null && layout.CoreLayout.Blocks.ContainsKey(layout.ValueCube.AlertByBlockID))
      {
        int index = layout.CoreLayout.GetColumnPositionInResult(layout.ValueCube.AlertByBlockID, result);
        if (index > -1)
        {
          currvalue = result.Values[result.Values.GetLength(0) - 1, index];
        }
      }

      // A null or empty cell is coloured as "0" instead of being skipped.
      string str = (currvalue == null || currvalue.ToString() == string.Empty) ? "0" : currvalue.ToString();
      double cellValue;

      if (StringExtension.BoardTryParseNumber(str, out cellValue))
      {
        return DetermineColorCoding(cellValue, layout.ValueCube);
      }
      return null;
    }

    /// <summary>
    /// Clears AllowChanges on every InfocubeBlock in place. This happens when the license is below
    /// Version3, or when it is at least Version3 and the current capsule has an editing token whose
    /// password is not saved. The license test makes the two cases exclusive. Outside a forced
    /// call, nothing happens in design mode.
    /// </summary>
    public static void DisableDataEntryIfNeeded(IList<Block> blocks, bool forceEvenIfInDesgnMode = false)
    {
      // never remove data entry in design mode unless forced
      if (!BoardContext.Current.IsDesignMode || forceEvenIfInDesgnMode)
      {
        //disable data entry if the license is not applied
        if (!LicenseUtils.IsAtLeast(LicenseType.Version3))
        {
          // The flag makes the message appear at most once per case, and only if some block
          // actually changed.
          bool dataEntryDisabled = false;
          foreach (InfocubeBlock ib in blocks.OfType<InfocubeBlock>())
          {
            if (ib.AllowChanges == true)
            {
              ib.AllowChanges = false;
              dataEntryDisabled = true;
            }
          }
          if (dataEntryDisabled)
          {
            BoardMessageBox.Show("The data entry has been disabled");
          }
        }
          
         // disable data entry if the editing password has not been saved
        if (LicenseUtils.IsAtLeast(LicenseType.Version3) && 
          BoardContext.Current.CurrentCapsule != null && 
          !string.IsNullOrEmpty(BoardContext.Current.CurrentCapsule.EditingSecurityToken) &&
          !Utils.IsPasswordSaved(BoardContext.Current.CurrentCapsule))
        {
          bool dataEntryDisabled = false;
          foreach (InfocubeBlock ib in blocks.OfType<InfocubeBlock>())
          {
            if (ib.AllowChanges == true)
            {
              ib.AllowChanges = false;
              dataEntryDisabled = true;
            }
          }
          if (dataEntryDisabled)
          {
            BoardMessageBox.Show("The data entry has been disabled");
          }
        }
      }
    }

    /// <summary>
    /// Returns the color (used for the background) determined by the
    /// specified block's parameters and the specified <paramref name="cellValue"/>.
    /// </summary>
		/// <param name="cellValue">Value from the contact point block</param>
		/// <param name="block">Block from the contact point cube</param>
		/// <param name="ignoreForegroundOnBlocks">Flag to ignore foreground values on blocks.</param>
    public static ColorCoding DetermineColorCoding(double cellValue, Block block, bool ignoreForegroundOnBlocks = false)
		{
      // Blocks without alerts return null, which differs from the empty ColorCoding returned at
      // the end. ForegroundAndBackground pairs the alert brush as background with a black
      // foreground, BackgroundOnly pairs it with a transparent foreground, and ForegroundOnly uses
      // it as the foreground. ignoreForegroundOnBlocks replaces those fixed foregrounds with null.
      if (block.AlertType == AlertTypeEnum.NoAlerts)
      {
        return null;
      }

      // Only the block's FirstAlert is consulted. A transparent brush falls through every case
      // below to an empty ColorCoding.
      Brush colorToUse = AlertUtils.GetBrushBasedOnValue(block.FirstAlert, cellValue);

			switch (block.AlertType)
			{
				case AlertTypeEnum.ForegroundOnly:
					if (!colorToUse.IsTransparent())
					{
            return new ColorCoding(colorToUse, null);
					}
					break;
				case AlertTypeEnum.ForegroundAndBackground:
					if (!colorToUse.IsTransparent())
					{
            return new ColorCoding(ignoreForegroundOnBlocks ? null : Brushes.Black, colorToUse);
					}
					break;
				case AlertTypeEnum.BackgroundOnly:
					if (!colorToUse.IsTransparent())
					{
						return new ColorCoding(ignoreForegroundOnBlocks ? null : Brushes.Transparent, colorToUse);
					}
					break;
			}
      return new ColorCoding(null, null);
    }

    /// <summary>
    /// Uses the current screen's filters when a screen exists, plus the current context's
    /// dictionaries and databases and the default localizer. Only the first container is read, so
    /// HasWarnings still counts as executable and Locked does not.
    /// </summary>
    public static bool IsExecutable(Layout layout)
    {
      ClientFilters filters = BoardContext.Current.CurrentScreen == null ? null : BoardContext.Current.CurrentScreen.Filters;
      var status = CheckConsistency(layout, dbName => BoardContext.Current.GetDataDictionary(dbName), BoardContext.Current.AvailableDatabases, filters, Localize.Localizer).First().Status;
      return status == LayoutStatus.Executable || status == LayoutStatus.HasWarnings;
    }

    /// <summary>
    /// Same rule as the other overload, with every dependency passed in instead of read from the
    /// current context.
    /// </summary>
    public static bool IsExecutable(Layout layout, Func<string, DataDictionary> ddGetter, ICollection<string> availableDatabases, ClientFilters screenFilters, IBoardLocalizer localizer)
    {
      LayoutStatus status = CheckConsistency(layout, ddGetter, availableDatabases, screenFilters, localizer).First().Status;
      return status == LayoutStatus.Executable || status == LayoutStatus.HasWarnings;
    }

    /// <summary>
    /// Returns the first container of CheckConsistency, so the caller gets both the status and its
    /// localized message.
    /// </summary>
    public static LayoutContainer GetStopLightStatus(Layout layout)
    {
      ClientFilters filters = BoardContext.Current.CurrentScreen == null ? null : BoardContext.Current.CurrentScreen.Filters;
      return CheckConsistency(layout, dbName => BoardContext.Current.GetDataDictionary(dbName), BoardContext.Current.AvailableDatabases, filters, Localize.Localizer).First();
    }

    /// <summary>
    /// Passes the shared helper an index accessor over result.SpreadColAttributes, plus predicates
    /// that match columns with the same LTVG type and the same block as the selected column.
    /// </summary>
    public static List<LayoutEntityByPage> CreateListDrillDownFromColumn(CoreLayout cLayout, LayoutResponse result, SpreadColAttribute selectedColumn)
    {
      return SharedDrillDownUtilities.GetDrillDownListForColumn(selectedColumn,
        i => result.SpreadColAttributes[i],
        result.SpreadColAttributes.Length,
        attribute => ((SpreadColAttribute)attribute).LTVGtype == selectedColumn.LTVGtype,
        attribute => ((SpreadColAttribute)attribute).BlockID == selectedColumn.BlockID,
        cLayout.ByColIdx,
        cLayout);
    }

    /// <summary>
    /// The helper receives !isMaster as its flag, together with an index accessor over the row
    /// attributes and the layout's row entities.
    /// </summary>
    public static List<LayoutEntityByPage> CreateListDrillDownFrom(CoreLayout cLayout, LayoutResponse result, SpreadRowAttribute selectedRow, bool isMaster)
    {
      return SharedDrillDownUtilities.GetDrillDownList(selectedRow,
        !isMaster,
        i => result.SpreadRowAttributes[i],
        cLayout.ByRowIdx);
    }

    /// <summary>
    /// Returns the layout with all blocks visible paired with the drilled layout. An entity index
    /// of 0 or below means there is nothing to drill, and the original layout is returned in both
    /// slots. Non-DataView layouts are first converted with FillFromLayoutForDrill, while DataView
    /// layouts are cloned, so the input layout itself is not edited here.
    /// </summary>
    public static Tuple<Layout, Layout> ModifyLayoutForDrillDown(Layout layout, List<LayoutEntityByPage> entitiesByPage, MasterSelection masterSelection,  ContinueDrillDownAction action, BoardUtilities.IATOContainer atoContainer, ClientFilters filters)
    {
      int entityIdx = action.Entity;
      if (entityIdx <= 0)
      {
        return new Tuple<Layout, Layout>(layout, layout);
      }

      Layout layoutToUse;
      if (!(layout is DataViewLayout))
      {
        DataViewLayout dataViewLayout = new DataViewLayout();
        dataViewLayout.CoreLayout = layout.CoreLayout;
        layoutToUse = dataViewLayout.FillFromLayoutForDrill(layout);
      }
      else
      {
        layoutToUse = Cloner.Clone(layout);
      }
      
      if (action.OptionalLayout != null)
      {
        // The page entities are copied before layoutToUse is replaced, because the optional
        // layout's clone must keep the current page filters.
        var layoutEntitiesByPage = new List<LayoutEntityByPage>(layoutToUse.CoreLayout.EntitiesByPage);
        layoutToUse = Cloner.Clone(action.OptionalLayout);
        layoutToUse.CoreLayout.EntitiesByPage.Clear();
        layoutToUse.CoreLayout.EntitiesByPage.AddRange(layoutEntitiesByPage);
      }
      // Only without an optional layout is the drill added as a new layer.
      bool asNewLayer = (action.OptionalLayout == null);
      Layout drilledLayout = GenericSpreadMetaData.ModifyLayoutForDrilldown(entitiesByPage, layoutToUse, entityIdx, asNewLayer);
      // The master selection is merged after drilling, so it applies to the drilled core layout.
      drilledLayout.CoreLayout = CoreLayout.ModifyLayoutForMasterSelection(Guid.Empty, masterSelection, drilledLayout.CoreLayout, drilledLayout.CoreLayout.DatabaseName, filters, true);      
      
      // Made a copy of the previous layout to have all block setting
      Layout layoutWithAllBlocks = drilledLayout.GetLayoutWithAllBlocksVisible(true);

      //To be careful that the tuners are still there!
      layoutWithAllBlocks.CoreLayout = CoreLayout.ModifyLayoutForATOTuners(layoutWithAllBlocks.CoreLayout, atoContainer);

      // The drilled layout keeps the original's drill-down actions, so further drills from it use
      // the same actions.
      drilledLayout.DrillDownActions = layout.DrillDownActions;

      return new Tuple<Layout, Layout>(layoutWithAllBlocks, drilledLayout);
    }

    /// <summary>
    /// Groups page entities by EntityIdx into a map sorted by entity. Element indexes stay distinct
    /// and in first-seen order. For example, (2,10), (1,5), (2,10), (2,11) gives {1:[5],
    /// 2:[10,11]}. Empty input gives an empty map.
    /// </summary>
    public static SortedDictionary<int, List<int>> ConvertEntitiesByPageToSelections(IEnumerable<LayoutEntityByPage> listDrillDown)
    {
      SortedDictionary<int, List<int>> selections = new SortedDictionary<int, List<int>>();

      foreach (LayoutEntityByPage entityByPage in listDrillDown)
			{
				if (selections.ContainsKey(entityByPage.EntityIdx))
        {
					if (!selections[entityByPage.EntityIdx].Contains(entityByPage.CurrentElementIdx))
          {
						selections[entityByPage.EntityIdx].Add(entityByPage.CurrentElementIdx);
          }
				}  
        else
				{
					selections.Add(entityByPage.EntityIdx, new List<int>() { entityByPage.CurrentElementIdx });
				}
      }

      return selections;
    }

    /// <summary>
    /// Picks the title in priority order. A null layout or an unavailable database gives empty
    /// text. Next comes the first master-selection element's description when the selection has
    /// entries for the same database, then the localized layout Title. After that comes a lone
    /// chart block's text, then the cockpit cube's text, and otherwise empty.
    /// </summary>
    public static string GetToolboxControlTitle(Screen screen, Layout layout)
    {
			if (layout == null || !BoardContext.Current.AvailableDatabases.Contains(layout.CoreLayout.DatabaseName))
      {
        return string.Empty;
      }

			if (screen != null && screen.CurrentMasterSelection != null && screen.CurrentMasterSelection.EntitiesByPage.Count > 0 && screen.CurrentMasterSelection.Database.Equals(layout.CoreLayout.DatabaseName))
			{
        // Only the first page entity of the master selection is used, and its element is fetched
        // from the server service on every call.
        Element elem = ServiceLocator.BoardServerService.GetElementByIdx(layout.CoreLayout.DatabaseName, screen.CurrentMasterSelection.EntitiesByPage[0].EntityIdx, screen.CurrentMasterSelection.EntitiesByPage[0].CurrentElementIdx);
				return elem.Description;
			}
			if (!string.IsNullOrEmpty(layout.CoreLayout.Title))
      {
        return Localize.CapsuleWithCheckDesignMode(layout.CoreLayout.Title);
      }

      if( (layout is ChartLayout) && (((ChartLayout)layout).ChartBlocks.Count == 1))
      {
        return Localize.CapsuleWithCheckDesignMode( ((ChartLayout)layout).ChartBlocks[0].ToString());
      }

      if ((layout is CockpitLayout) && (((CockpitLayout)layout).CockpitCube != null))
      {
        return Localize.CapsuleWithCheckDesignMode( ((CockpitLayout)layout).CockpitCube.ToString());
      }

      return string.Empty;
    }

    #region CheckConsistency

    /// <summary>
    /// Yields exactly one container. The first failing rule yields Locked with a localized message
    /// and stops. Otherwise the first warning yields HasWarnings, and if there is none, the final
    /// yield is Executable with an empty message. Being an iterator, nothing runs until it is
    /// enumerated. It also mutates the layout: visited blocks get the data dictionary, and unknown
    /// entities are removed from the axes.
    /// </summary>
    public static IEnumerable<LayoutContainer> CheckConsistency(Layout layout, Func<string, DataDictionary> ddGetter, ICollection<string> availableDatabases, ClientFilters screenFilters, IBoardLocalizer localizer)
		{
# region check the layout

			if (layout == null)
			{
				yield return new LayoutContainer(LayoutStatus.Locked, localizer.BoardLocalize("Invalid layout."));
				yield break;
			}
			if (string.IsNullOrEmpty(layout.CoreLayout.DatabaseName))
			{
				yield return new LayoutContainer(LayoutStatus.Locked, localizer.BoardLocalize("Please select a database."));
				yield break;
			}
			if (!availableDatabases.Contains(layout.CoreLayout.DatabaseName))
			{
				yield return new LayoutContainer(LayoutStatus.Locked, string.Format(localizer.BoardLocalize("Database '{0}' is not available."), layout.CoreLayout.DatabaseName));
				yield break;
			}
      // The dictionary is fetched only after the database name is known to be set and available.
      var dataDictionary = ddGetter(layout.CoreLayout.DatabaseName);
			if (dataDictionary == null)
			{
				yield return new LayoutContainer(LayoutStatus.Locked, localizer.BoardLocalize("Data Dictionary not found. Please select a database."));
				yield break;
			}

      if (layout.CoreLayout.Blocks == null || layout.CoreLayout.Blocks.Count == 0)
			{
				yield return new LayoutContainer(LayoutStatus.Locked, localizer.BoardLocalize("Layout must have at least one block."));
				yield break;
			}

			foreach (var block in layout.CoreLayout.Blocks.Values)
			{
				// Every visited block is bound to the dictionary before its own checks run. Blocks
				// after a failing one are never bound.
				block.SetDataDictionary(dataDictionary);
        if (block.IsEntityBlock)
				{
					// An entity index below 1 means the entity block has not been set.
					if (((EntityBlock)block).EntityIdx < 1)
					{
						yield return new LayoutContainer(LayoutStatus.Locked, string.Format(localizer.BoardLocalize("Block '{0}' must be set."),block.Letter));
						yield break;
					}
          else if (block.AllowChanges) 
          {
            // Data entry on an entity block needs a row entity. The last by-row entity must be
            // known to the dictionary and have the block's entity among its direct relations.
            if (layout.CoreLayout.ByRowIdx.Count > 0)
            {
              int byrowIdx = layout.CoreLayout.ByRowIdx[layout.CoreLayout.ByRowIdx.Count - 1];
              if (dataDictionary.Entities.ContainsKey(byrowIdx))
              {
                List<Entity> relatedEntities = dataDictionary.Entities[byrowIdx].FindDirectRelations();
                if (!relatedEntities.Contains(((EntityBlock)block).Ent))
                {
                  yield return new LayoutContainer(LayoutStatus.Locked, string.Format(localizer.BoardLocalize("Block '{0}' can use the option 'Enable Data Entry' only an a directly related entity."), block.Letter));
                  yield break;
                }
              }
              else
              {
                yield return new LayoutContainer(LayoutStatus.Locked, localizer.BoardLocalize("The layout must have at least an entity by row."));
                yield break;
              }
            }
            else
            {
              yield return new LayoutContainer(LayoutStatus.Locked, localizer.BoardLocalize("The layout must have at least an entity by row."));
              yield break;
            }
          }
				}

        if (block.IsDataBlock)
				{
					InfocubeBlock cubeBlock = (InfocubeBlock)block;
					// can't trust CubeIsSet... it gets overridden by Cube with a setter that sets it to have a value...
          if (cubeBlock.Cube == null || (cubeBlock.CubeName.Length == 0 && cubeBlock.RuleIdx == 0))
					{
						yield return new LayoutContainer(LayoutStatus.Locked, string.Format(localizer.BoardLocalize("Block '{0}' must be set."), block.Letter));
						yield break;
					}

          // Data entry is refused on MXC cubes, and binary cubes are refused in vertically aligned
          // layouts.
          if (cubeBlock.Cube.DataType == DataTypeEnum.MXC && cubeBlock.AllowChanges == true)
					{
						yield return new LayoutContainer(LayoutStatus.Locked, string.Format(localizer.BoardLocalize("Block '{0}' cannot use the option 'Enable Data Entry' on a MXC cube."),block.Letter));
						yield break;
					}
					if (cubeBlock.Cube.IsBinary() && layout.CoreLayout.Align == AlignDirection.Vertical)
					{
						yield return new LayoutContainer(LayoutStatus.Locked, string.Format(localizer.BoardLocalize("Block '{0}' cannot use a binary cube if the layout is vertically aligned."), block.Letter));
						yield break;
					}
				}
        else if (block.IsRankingBlock)
				{
					RankingBlock rankingBlock = (RankingBlock)block;
          // The Row ranking function needs the layout to have a SortBlock.
          if (rankingBlock.RankingFunction == RankingFunctionsEnum.Row && layout.CoreLayout.SortBlock == null)
					{
						yield return new LayoutContainer(LayoutStatus.Locked, string.Format(localizer.BoardLocalize("Block '{0}' cannot use this ranking function without a sorted block."), block.Letter));
						yield break;
					}
				}
        else if (block.IsExpressionBlock)
				{
          // Expression blocks never allow data entry, and their expression must exist in the
          // dictionary's Expressions.
          if (block.AllowChanges)
          {
            yield return new LayoutContainer(LayoutStatus.Locked, string.Format(localizer.BoardLocalize("Block '{0}' cannot use the option 'Enable Data Entry' because there is an expression."), block.Letter));
            yield break;
          }
          if (!dataDictionary.Expressions.Contains(((ExpressionBlock)block).Expression))
          {
            yield return new LayoutContainer(LayoutStatus.Locked, string.Format(localizer.BoardLocalize("Block '{0}' contains an expression that is missing in the database."), block.Letter));
            yield break;
          }
        }
        else if (block.IsAlgorithmBlock)
				{
					// With data entry, an algorithm block needs a non-blank ReverseAlgorithm and
					// an AlgorithmType other than 3. Without it, picture algorithms are refused in
					// vertical layouts. Both then go through the self-reference check below.
					AlgorithmBlock algoBlock = (AlgorithmBlock)block;
          if (algoBlock.AllowChanges)
          {
            if (String.IsNullOrWhiteSpace(algoBlock.ReverseAlgorithm))
            {
              yield return new LayoutContainer(LayoutStatus.Locked, string.Format(localizer.BoardLocalize("You have to set a reverse algorithm for the block '{0}'."), block.Letter));
              yield break;
            }
            if (algoBlock.AlgorithmType == 3)
            {
              yield return new LayoutContainer(LayoutStatus.Locked, string.Format(localizer.BoardLocalize("Block '{0}' cannot use the option 'Enable Data Entry' with the selected algorithm type."),block.Letter));
              yield break;
            }
          }
          else if (algoBlock.AlgoType == AlgoTypeEnum.Picture && layout.CoreLayout.Align == AlignDirection.Vertical)
          {
            yield return new LayoutContainer(LayoutStatus.Locked, string.Format(localizer.BoardLocalize("Block '{0}' cannot be of type Picture if the layout is vertically aligned."), block.Letter));
            yield break;
          }

          if (!string.IsNullOrEmpty(algoBlock.Algorithm))
          {
            // solution treats Strings wiht "" and can handle as well functions or attribute names...
            var pattern = new Regex("\"[^\"]*\"");
            // Quoted string literals are replaced first, so letters inside quotes are not read as
            // block references.
            string algorithmWithoutStrings = pattern.Replace(algoBlock.Algorithm, "#boardstring#");

            // Each lowercase run is looked up as a block letter, and runs that are not letters of
            // this layout give null and are dropped. If the block's own letter remains, the layout
            // is locked: block c with algorithm "a*c" fails.
            var regex = new Regex("[a-z]+");
            var matches = regex.Matches(algorithmWithoutStrings);
            var blockHits = matches.Cast<Match>().Select(m => algoBlock.CoreLayout.GetBlockByLetter(m.Value)).Where(algorithmVar => algorithmVar != null); // removes attribute and function names
            if (blockHits.Any(algorithmVar => algoBlock == algorithmVar))
            {
              yield return new LayoutContainer(LayoutStatus.Locked,
               string.Format(localizer.BoardLocalize("Block '{0}' has an algorithm that contains a circular reference."), block.Letter));
              yield break;
            }
          }
				}
        // When a Refer To target is set, its element index must be at least 1; the same rule holds
        // for the A, B and C references.
        if (block.ReferA != null && block.ReferElemAIdx < 1)
				{
					yield return new LayoutContainer(LayoutStatus.Locked, string.Format(localizer.BoardLocalize("Block '{0}' has a wrong Refer To."),block.Letter));
					yield break;
				}
        if (block.ReferB != null && block.ReferElemBIdx < 1)
				{
					yield return new LayoutContainer(LayoutStatus.Locked, string.Format(localizer.BoardLocalize("Block '{0}' has a wrong Refer To."),block.Letter));
					yield break;
				}
        if (block.ReferC != null && block.ReferElemCIdx < 1)
				{
					yield return new LayoutContainer(LayoutStatus.Locked, string.Format(localizer.BoardLocalize("Block '{0}' has a wrong Refer To."),block.Letter));
					yield break;
				}
				
				// Data entry is further refused with selections on the layout, previous-year or
				// time functions, any set reference, a Total By, or detail-by combined with column
				// entities.
				if (block.AllowChanges)
				{
					if(layout.CoreLayout.References.Count > 0)
					{
					  yield return new LayoutContainer(LayoutStatus.Locked, string.Format(localizer.BoardLocalize("Block '{0}' cannot use the option 'Enable Data Entry' combined with a select on the layout."), block.Letter));
					  yield break;
					}
					if (block.PreviousYear || block.Function != BlockFunction.None)
					{
						yield return new LayoutContainer(LayoutStatus.Locked, string.Format(localizer.BoardLocalize("Block '{0}' cannot use the option 'Enable Data Entry' combined with a time function."), block.Letter));
						yield break;
					}

					if (block.ReferAIsSet || block.ReferBIsSet || block.ReferCIsSet)
					{
						yield return new LayoutContainer(LayoutStatus.Locked, string.Format(localizer.BoardLocalize("Block '{0}' cannot use the option 'Enable Data Entry' combined with a reference."), block.Letter));
						yield break;
					}
					if (block.TotalByIdxs.Any())
					{
						yield return new LayoutContainer(LayoutStatus.Locked, string.Format(localizer.BoardLocalize("Block '{0}' cannot use the option 'Enable Data Entry' combined with a Total By."), block.Letter));
						yield break;
					}

          if (block.IsDetailByEnabled && layout.CoreLayout.ByColIdx.Any())
					{
						yield return new LayoutContainer(LayoutStatus.Locked, string.Format(localizer.BoardLocalize("Block '{0}' cannot use the option 'Enable Data Entry' if you have entities on columns."), block.Letter));
						yield break;
					}
				}
      }

			// Entities the dictionary does not know, or whose lookup throws, are removed from the
			// column, row and page axes before the axis-count checks below.
			foreach (int idx in layout.CoreLayout.AllEntities)
			{
				try
				{
          if (dataDictionary.GetEntity(idx) == null)
					{
						layout.CoreLayout.RemoveEntityByCol(idx);
						layout.CoreLayout.RemoveEntityByRow(idx);
						layout.CoreLayout.RemoveEntityByPage(idx);
					}
				}
				catch (Exception)
				{
					layout.CoreLayout.RemoveEntityByCol(idx);
					layout.CoreLayout.RemoveEntityByRow(idx);
					layout.CoreLayout.RemoveEntityByPage(idx);
				}
			}
      // A vertical layout must have at most one row entity and exactly one column entity, and no
      // block may allow data entry.
      if (layout.CoreLayout.Align == AlignDirection.Vertical)
      {
        if (layout.CoreLayout.ByRowIdx.Count > 1)
        {
          yield return new LayoutContainer(LayoutStatus.Locked, localizer.BoardLocalize("If the layout is vertically aligned you cannot have more than one entity by row."));
          yield break;
        }
        if (layout.CoreLayout.ByColIdx.Count != 1)
        {
          yield return new LayoutContainer(LayoutStatus.Locked, localizer.BoardLocalize("If the layout is vertically aligned you must have one entity by column."));
          yield break;
        }
        foreach (var block in layout.CoreLayout.Blocks.Values)
        {
          if (block.AllowChanges)
          {
            yield return new LayoutContainer(LayoutStatus.Locked, string.Format(localizer.BoardLocalize("Block '{0}' cannot use the option 'Enable Data Entry' because of vertical alignment."), block.Letter));
            yield break;
          }
        }
      }

      // The block at position 0 must be a cube, algorithm or expression block.
      if (layout.CoreLayout.Blocks.Count > 0 &&
        layout.CoreLayout.GetBlockByPos(0).BlockType != BlockTypes.Cube &&
        layout.CoreLayout.GetBlockByPos(0).BlockType != BlockTypes.Algorithm &&
        layout.CoreLayout.GetBlockByPos(0).BlockType != BlockTypes.Expression)
      {
        yield return new LayoutContainer(LayoutStatus.Locked, localizer.BoardLocalize("The first block must be of type cube, algorithm or expression."));
        yield break;
      }

 			// The layout-type-specific check runs last. Any status other than Executable from it,
 			// including HasWarnings, is returned as is and skips the warning pass.
 			LayoutContainer result = layout.CheckSpecificLayoutConsistency(layout.CoreLayout.ByRowIdx.Count, layout.CoreLayout.ByColIdx.Count, dataDictionary);
			if (result.Status != LayoutStatus.Executable)
			{
				yield return result;
				yield break;
			}
#endregion


			#region warnings
			// The warning pass is reached only if no rule locked the layout. With screen filters,
			// each data-entry block is checked. A cube block on a layout without AllowLogicChanges
			// warns if its analysis reports a logic view. An algorithm block warns unless its
			// reverse algorithm targets an existing data-entry block. Every block then warns on
			// unsorted alerts.
			foreach (var block in layout.CoreLayout.Blocks.Values)
			{
				if(screenFilters != null && block.AllowChanges)
				{
          if (block.BlockType == BlockTypes.Cube && layout.CoreLayout.AllowLogicChanges == false)
					{
						LayoutBlockParams blockParams;
						// The static lock is held only around the analysis call, so no two checks
						// run GetLayoutAnalysisBlock at the same time.
						lock(layoutAnalysisLock)
						{
							// The analysis covers this block alone, with no traced entities.
							blockParams = LayoutAnalysis.LayoutAnalysis.GetLayoutAnalysisBlock(dataDictionary, layout.CoreLayout, screenFilters, new List<int>(), block);							
						}
						if (blockParams != null && blockParams.Logic == true)
						{
              yield return new LayoutContainer(LayoutStatus.HasWarnings, string.Format(localizer.BoardLocalize("Block '{0}' uses a logic view. To enable Data Entry please check 'Allow Split & Splat'."), block.Letter));
							yield break;
						}
					}
           if (block.IsAlgorithmBlock)
          {
            AlgorithmBlock algoBlock = (AlgorithmBlock)block;
            // The text before the first '=' is the target letter, so "b=a/2" targets block b. With
            // no '=' or an '=' at position 0, the target counts as missing.
            int equalPos = algoBlock.ReverseAlgorithm.IndexOf('=');
            if (equalPos > 0)
            {
              Block letterBlock = layout.CoreLayout.GetBlockByLetter(algoBlock.ReverseAlgorithm.Substring(0, equalPos));
              if (letterBlock != null)
              {
                if (letterBlock.AllowChanges == false)
                {
                  yield return new LayoutContainer(LayoutStatus.HasWarnings, string.Format(localizer.BoardLocalize("Block '{0}' has a reverse algorithm on a block without 'Enable Data Entry'."),
                  block.Letter));
                  yield break;
                }
              }
              else
              {
                yield return new LayoutContainer(LayoutStatus.HasWarnings, string.Format(localizer.BoardLocalize("Block '{0}' has a reverse algorithm on a missing block."),
                block.Letter));
                yield break;
              }
            }
            else
            {
              yield return new LayoutContainer(LayoutStatus.HasWarnings, string.Format(localizer.BoardLocalize("Block '{0}' has a reverse algorithm on a missing block."),
                block.Letter));
              yield break;
            }
          }
				}
				// This check applies to every block, whether or not filters or data entry are set.
				if (!BoardSharedStructures.AlertUtils.IsSorted(block.FirstAlert))
				{
          yield return new LayoutContainer(LayoutStatus.HasWarnings, string.Format(localizer.BoardLocalize("Block '{0}' has unsorted alerts, please sort the values."), block.Letter));
					yield break;
				}
      }
      yield return new LayoutContainer(LayoutStatus.Executable, string.Empty);
			#endregion
		}
#endregion

    /// <summary>
    /// Resolves ByRowIdx to entities in axis order and skips indexes the dictionary does not know.
    /// When no dictionary is found, an empty collection is returned.
    /// </summary>
    public static ReadOnlyCollection<Entity> GetRowEntities(CoreLayout layout,DataDictionary dd = null)
    {
      List<Entity> entities = new List<Entity>();
      dd = (dd) ?? BoardContext.Current.GetDataDictionary(layout.DatabaseName);
      if (dd != null)
      {
        foreach (var row in layout.ByRowIdx)
        {
          Entity ent = dd.GetEntity(row);
          if (ent != null)
          {
            entities.Add(ent);
          }
        }
      }

      return new ReadOnlyCollection<Entity>(entities);
    }

    /// <summary>
    /// Same as GetRowEntities, but for the column axis.
    /// </summary>
    public static ReadOnlyCollection<Entity> GetColEntities(CoreLayout layout, DataDictionary dd = null)
    {
      List<Entity> entities = new List<Entity>();
      dd = (dd) ?? BoardContext.Current.GetDataDictionary(layout.DatabaseName);
      if (dd != null)
      {
        foreach (var col in layout.ByColIdx)
        {
          Entity ent = dd.GetEntity(col);
          if (ent != null)
          {
            entities.Add(ent);
          }
        }
      }

      return new ReadOnlyCollection<Entity>(entities);
    }

		/// <summary>
		/// Adding an entity already on the row axis does nothing. An entity on the column axis is
		/// moved off it first, so an entity sits on at most one of the two axes. The row axis is
		/// then reordered, and the change is announced as "ByRowIdx".
		/// </summary>
		public static void AddEntityByRow(int entityIdx, CoreLayout layout, DataDictionary dataDictionary)
		{
			if (layout.ByRowIdx.Contains(entityIdx))
			{
				return;
			}

			if (layout.ByColIdx.Contains(entityIdx))
			{
				layout.RemoveEntityByCol(entityIdx);
			}

			layout.ByRowIdx.Add(entityIdx);

			ReorderEntities(layout.ByRowIdx, layout.DatabaseName, dataDictionary);

			layout.NotifyChanged("ByRowIdx");
		}

		/// <summary>
		/// Mirror of AddEntityByRow: the entity leaves the row axis, the column axis is reordered,
		/// and "ByColIdx" is announced.
		/// </summary>
		public static void AddEntityByCol(int entityIdx, CoreLayout layout, DataDictionary dataDictionary)
		{
			if (layout.ByColIdx.Contains(entityIdx))
			{
				return;
			}

			if (layout.ByRowIdx.Contains(entityIdx))
			{
				layout.RemoveEntityByRow(entityIdx);
			}

			layout.ByColIdx.Add(entityIdx);

			ReorderEntities(layout.ByColIdx, layout.DatabaseName, dataDictionary);

			layout.NotifyChanged("ByColIdx");
		}

		/// <summary>
		/// Resolves the dictionary from the current context for the layout's database and adds by
		/// index.
		/// </summary>
		public static void AddEntityByRow(Entity e, CoreLayout layout)
		{
			AddEntityByRow(e.Idx, layout, BoardContext.Current.GetDataDictionary(layout.DatabaseName));
		}

		/// <summary>
		/// Resolves the dictionary from the current context, like the row overload.
		/// </summary>
		public static void AddEntityByCol(Entity e, CoreLayout layout)
		{
			AddEntityByCol(e.Idx, layout, BoardContext.Current.GetDataDictionary(layout.DatabaseName));
		}

    /// <summary>
    /// Each FixOrder call moves at most one entity, so the loop repeats until a full scan finds no
    /// pair to move.
    /// </summary>
    private static void ReorderEntities(IList<int> axis, string dbName, DataDictionary dataDictionary)
		{
			while (FixOrder(axis, dbName, dataDictionary))
			{
			}
		}

		// Function to sort the entities in the axis needing significant elements from another entity position after it or
		// no significant elements of any position
		private static bool FixOrder(IList<int> axis, string dbName, DataDictionary dataDictionary)
		{
			// Without a supplied dictionary, the current context is asked on each pass.
			DataDictionary dd = dataDictionary ?? BoardContext.Current.GetDataDictionary(dbName);

			int iCount = axis.Count;

			for (int i = 0; i < iCount; i++)
			{
				for (int j = i + 1; j < iCount; j++)
				{
					Entity entI = dd.GetEntity(axis[i]);
					Entity entJ = dd.GetEntity(axis[j]);

					// For example, take axis [7,4] where entity 7's MoreAggregate contains entity
					// 4. RemoveAt(0) leaves [4], and Insert(1) gives [4,7]. The removal shifts
					// later items left, so inserting at j places entI right after entJ.
					if (entI != null && entJ != null && entI.MoreAggregate.Contains(entJ))
					{
						int entityIdxI = axis[i];

						// Remove entI
						axis.RemoveAt(i);

						// Insert entI after entJ
						axis.Insert(j, entityIdxI);

						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Uses the default localizer.
		/// </summary>
		public static CoreLayout ParseSelectionExtended(CoreLayout layout, string databaseName, DataDictionary dataDictionary, IEntityElementsListFactory entityElementsListFactory, Func<ClientFilters, SelectResponse> selectionGetter)
		{
			return ParseSelectionExtended(layout, databaseName, dataDictionary, entityElementsListFactory, selectionGetter, Localize.Localizer);
		}

		/// <summary>
		/// All edits go to cLayout, a Cloner.Clone of the input. A Selection_Ex title builds one
		/// line per selected entity as "Description: filters", using "= " for ranges. Blocks whose
		/// Label is a valid Selection_Ex get a Heading built the same way from their ReferTo. One
		/// filters object is reused throughout, and each server response is merged into it with
		/// UpdateFilters.
		/// </summary>
		public static CoreLayout ParseSelectionExtended(CoreLayout layout, string databaseName, DataDictionary dataDictionary, IEntityElementsListFactory entityElementsListFactory, Func<ClientFilters, SelectResponse> selectionGetter, IBoardLocalizer localizer)
		{
			CoreLayout cLayout = Cloner.Clone(layout);

			ClientFilters filters = new ClientFilters();
			if (!string.IsNullOrEmpty(layout.Title))
			{
				SelectionExParser parser;
				if ((parser = SelectionExParser.TryParseString(layout.Title)) != null)
				{
				  if (parser.IsLayoutOrBlockSelection)
				  {
				    // Selection_Ex with the Block or Layout option is not resolved in titles; the
				    // title becomes a localized error instead.
				    cLayout.Title = localizer.BoardLocalize("In the layout title you cannot use a Selection_Ex with the Block or Layout options");
				  }
				  else
				  {
					// The layout's References become this database's selections, so
					// selectionGetter resolves exactly what the layout selects.
					filters.Selections[databaseName] = layout.References;

					SelectResponse selectResponse = selectionGetter(filters);
					List<UserSelection> selections = filters.Selections[databaseName];
					ServerFilters serverFilters = selectResponse.ServerFilters;
					filters.UpdateFilters(selectResponse.ClientFilters);

					if (parser.HasEntityName)
          {
            // With an entity name, only selections on the entity whose Description equals that
            // name are kept. First throws if no entity has that description.
            selections = selections.Where(s => s.EntityIdx == dataDictionary.GetEntities().First(e => e.Value.Description.Equals(parser.EntityName)).Key).ToList();
          }

          StringBuilder filtersDescription = new StringBuilder();

					foreach (var selection in selections)
					{
						if (dataDictionary.Entities.ContainsKey(selection.EntityIdx))
						{
							int entity;

							// A non-empty EntityName makes each line describe the named entity
							// instead of the selection's own entity.
							if (!parser.EntityName.Equals(string.Empty))
							{
								entity = dataDictionary.GetEntities().First(e => e.Value.Description.Equals(parser.EntityName)).Key;
							}
							else
							{
								entity = selection.EntityIdx;
							}

							filtersDescription.Append(dataDictionary.Entities[entity].Description);
							// Ranges use "= " and other selections use ": ", so a line reads like
							// "Region: " followed by the filter text.
							filtersDescription.Append(parser.IsRange ? "= " : ": ");
							var serverFilter = serverFilters.GetSelectionFilter(databaseName, entity);
							filtersDescription.Append(BoardClientUtils.GetFiltersTextEx(databaseName, filters, serverFilter, dataDictionary, entity, parser, entityElementsListFactory, localizer));

							// AppendLine leaves a newline after every title line, including the
							// last, unlike the '\n' joins used for block headings.
							filtersDescription.AppendLine();
						}
					}

					cLayout.Title = filtersDescription.ToString();
				  }
				}
			}

      // All blocks are bound to the dictionary before their labels are checked for Selection_Ex.
      cLayout.Blocks.Values.ToList().ForEach(b => b.SetDataDictionary(dataDictionary));
      var blocksWithSelectionExInLabel = cLayout.Blocks.Values.Where(b => SelectionExParser.IsAValidSelectionExString(b.Label)).ToList();

			foreach (var block in blocksWithSelectionExInLabel)
			{
				SelectionExParser parser = new SelectionExParser(block.Label, null);

        // Block or Layout options are refused here too, and such a block gets a localized error as
        // its heading.
        if (parser.IsLayoutOrBlockSelection)
				{
          block.Heading = localizer.BoardLocalize("In the block header you cannot use a Selection_Ex with the Block or Layout options");
          continue;
        }

        // Selections with EntityIdx -1 are excluded before the server is asked.
        filters.Selections[databaseName] = block.ReferTo.Where(s => s.EntityIdx != -1).ToList();

				SelectResponse selectResponse = selectionGetter(filters);
				List<UserSelection> selections = filters.Selections[databaseName];
				ServerFilters serverFilters = selectResponse.ServerFilters;
				filters.UpdateFilters(selectResponse.ClientFilters);

				if (parser.HasEntityName)
        {
          selections = selections.Where(s => s.EntityIdx == dataDictionary.GetEntities().First(e => e.Value.Description.Equals(parser.EntityName)).Key).ToList();
        }

				StringBuilder filtersDescription = new StringBuilder();

				for (int i = 0; i < selections.Count; i++)
				{
					UserSelection userSelection = selections[i];
					if (dataDictionary.Entities.ContainsKey(userSelection.EntityIdx))
					{
						int entity;

						if (!parser.EntityName.Equals(string.Empty))
						{
							entity = dataDictionary.GetEntities().First(e => e.Value.Description.Equals(parser.EntityName)).Key;
						}
						else
						{
							entity = userSelection.EntityIdx;
						}

						filtersDescription.Append(dataDictionary.Entities[entity].Description);
						filtersDescription.Append(parser.IsRange ? "= " : ": ");
						var serverFilter = serverFilters.GetSelectionFilter(databaseName, entity);
						filtersDescription.Append(BoardClientUtils.GetFiltersTextEx(databaseName, filters, serverFilter, dataDictionary, entity, parser, entityElementsListFactory, localizer));

						// '\n' is added only between lines, so the heading has no trailing
						// newline.
						if (i < selections.Count - 1)
						{
							filtersDescription.Append('\n');
						}
					}
				}
				block.Heading = filtersDescription.ToString();
			}

			return cLayout;
		}

    #endregion
	}
}
