/*
 * Extension methods for ValetModel and ValetColumn. They classify which source mode a model is in,
 * rebuild a model from a server-side ValetClass, build a data preview and a relationship
 * hierarchy, and tag entities and cubes as new or merged against a DataDictionary. BuildModel
 * drives the rebuild: it stores the ValetClass on ServerValet, then runs the population steps in a
 * fixed order, and later steps rely on the Columns that CreateColumns produces. Collateral edits
 * flow from SetCollateral through lambdas chosen by ActionCollateralType into CollateralsLogic,
 * which edits a column directly or records a copy in a caller-owned dictionary.
 * ManageCollateralChanges later writes those recorded values back onto the model's columns.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using BoardSharedStructures;
using BoardUtilities;
using TYPES_VLT = ValetSharedStructures.TYPES_VLT;
using ColTypeEnum = ValetSharedStructures.TYPES_VLT.ColTypeEnum;

namespace BoardClientLibrary.Valet
{
    /// <summary>
    /// Extensions to ValetModel class
    /// </summary>
    public static class ValetExtensions
    {
        /// <summary>
        /// Check if model is valid
        /// </summary>
        /// <param name="model">ValetModel instance</param>
        /// <returns>true if model is valid</returns>
        public static bool IsModelValid(this ValetModel model)
        {
            // Validity rests only on SelectedDatabase being non-null and non-empty; the source
            // fields and columns are not consulted.
            return !string.IsNullOrEmpty(model.SelectedDatabase);
        }

        /// <summary>
        /// Cleans up Valet Source fields
        /// </summary>
        /// <param name="model">Valet Model</param>
        public static void CleanValetSource(this ValetModel model)
        {
            // After these resets, IsLocalFileMode, IsRemoteFileMode and IsSqlStatementMode all
            // return false, because FileName and Statement are null.
            model.BoardConnectorQuery = null;
            model.FileName = null;
            model.Statement = null;
            model.ConnectionString = null;
            model.IsRemoteFile = false;
            model.IsLocalFile = false;
            model.TableName = null;
        }

        /// <summary>
        /// Checks if Valet Model is local file mode
        /// </summary>
        /// <param name="model">Valet Model</param>
        /// <returns>true if local file</returns>
        public static bool IsLocalFileMode(this ValetModel model)
        {
            // The IsLocalFile flag is not read; local and remote mode differ only by IsRemoteFile,
            // and both require a non-empty FileName.
            return !string.IsNullOrEmpty(model.FileName) && !model.IsRemoteFile;
        }

        /// <summary>
        /// Checks if file is excel
        /// </summary>
        /// <param name="model">Valet Model</param>
        /// <returns>true if excel</returns>
        public static bool IsExcelFile(this ValetModel model)
        {
            // IsLocalFileMode is checked first, which guarantees FileName is non-empty before
            // Path.GetExtension runs. The match is lower-cased and by prefix, so "Book.XLSX" gives
            // ".xlsx" and counts as Excel, as do ".xls" and ".xlsm".
            return model.IsLocalFileMode() && Path.GetExtension(model.FileName).ToLower().StartsWith(".xls");
        }

        /// <summary>
        /// Checks if Valet Model is remote file
        /// </summary>
        /// <param name="model">Valet Model</param>
        /// <returns>true if remote</returns>
        public static bool IsRemoteFileMode(this ValetModel model)
        {
            return !string.IsNullOrEmpty(model.FileName) && model.IsRemoteFile;
        }

        /// <summary>
        /// Checks if Valet Model is Sql
        /// </summary>
        /// <param name="model">Valet Model</param>
        /// <returns>true if sql</returns>
        public static bool IsSqlStatementMode(this ValetModel model)
        {
            // Both Statement and ConnectionString must be non-empty. This check is independent of
            // the file checks, so a model with file and SQL fields both set satisfies more than
            // one mode.
            return !string.IsNullOrEmpty(model.Statement) && !string.IsNullOrEmpty(model.ConnectionString);
        }
        /// <summary>
        /// Select ValetColumn action
        /// </summary>
        /// <param name="modelCol">ValetColumn</param>
        /// <param name="actionType">action type</param>
        public static Action<ValetColumn> ActionCollateralType(this ValetColumn modelCol, CollateralActionType actionType)
        {
            // Only builds the lambda and never runs it. modelCol is captured only by the
            // ColIdCodeEditAction lambda; the other lambdas act solely on the column passed to
            // them.
            Action<ValetColumn> action;
            switch (actionType)
            {
                case CollateralActionType.ColumnTypeAction:
                    action = c =>
                    {
                        // Turns a collateral column into an entity that identifies itself. For
                        // example, a Collateral column with ID 5 becomes an Entity with ColIdCode
                        // 5 and ColIdDesc 0; columns of other types are left untouched.
                        if (c.Type != ColTypeEnum.Collateral) return;
                        c.ColIdDesc = 0;
                        c.ColIdCode = c.ID;
                        c.Type = ColTypeEnum.Entity;
                    };
                    break;
                case CollateralActionType.ColIdCodeCleanAction:
                    action = c =>
                    {
                        // Clears an entity's description link to 0 and points its code at its own
                        // ID. Non-entity columns are ignored.
                        if (c.Type != ColTypeEnum.Entity) return;
                        c.ColIdDesc = 0;
                        c.ColIdCode = c.ID;
                    };
                    break;
                case CollateralActionType.ColIdCodeEditAction:
                    action = c =>
                    {
                        // Links an entity's description to the column the action was created from.
                        // For example, modelCol ID 3 applied to entity ID 7 gives ColIdDesc 3 and
                        // ColIdCode 7.
                        if (c.Type != ColTypeEnum.Entity) return;
                        c.ColIdDesc = modelCol.ID;
                        c.ColIdCode = c.ID; 
                    };
                    break;
                case CollateralActionType.IncludeAction:
                    action = c =>
                    {
                        // This only excludes collateral columns; it never sets Include back to
                        // true.
                        if (c.Type == ColTypeEnum.Collateral)
                            c.Include = false;
                    };
                    break;
                case CollateralActionType.All:
                    // All yields a no-op here because SetCollateral expands All into the
                    // individual actions itself; unknown values also yield a no-op.
                    action = c => { };
                    break;
                default:
                    action = c => { };
                    break;
            }
            return action;
        }

        /// <summary>
        /// Sets new collateral type for all or selected collateral ValetColumns
        /// </summary>
        public static void SetCollateral(this ValetModel valetModel, ValetColumn currentCol, ValetColumn colToChange, Dictionary<int, ValetColumn> collateralChanges, CollateralActionType actionType)
        {

            //populate collaterals with action
            if (actionType == CollateralActionType.All)
            {
                // In All mode, the clean action runs first. Then every other enum value except
                // ColIdCodeCleanAction and All runs, in the order Enum.GetValues returns them
                // (ascending underlying value). The outcome depends on that order, because
                // ColumnTypeAction changes Type, which the entity-only actions and IncludeAction
                // test.
                Action<ValetColumn> action = currentCol.ActionCollateralType(CollateralActionType.ColIdCodeCleanAction);
                // If the target is not the current column, this first call stores a clone in
                // collateralChanges. Each later call in the loop then finds that clone and applies
                // its action to the same copy.
                valetModel.CollateralsLogic(currentCol, colToChange, collateralChanges, action);

                foreach (CollateralActionType collActionType in Enum.GetValues(typeof(CollateralActionType)))
                {
                    switch (collActionType)
                    {
                        case CollateralActionType.ColIdCodeCleanAction:
                            continue;
                        case CollateralActionType.All:
                            continue;
                        default:
                            action = currentCol.ActionCollateralType(collActionType);
                            valetModel.CollateralsLogic(currentCol, colToChange, collateralChanges, action);
                            break;
                    }
                }

            }
            else
            {
                // Any single action other than All is applied once to the target.
                Action<ValetColumn> action = currentCol.ActionCollateralType(actionType);
                valetModel.CollateralsLogic(currentCol, colToChange, collateralChanges, action);
            }
            
        }
        /// <summary>
        /// Manages Valet collateral changes list
        /// </summary>
        /// <param name="model">Valet Model</param>
        /// <param name="collateralChanges">Collatarals changes list</param>
        public static void ManageCollateralChanges(this ValetModel model, Dictionary<int, ValetColumn> collateralChanges)
        {
            // Applies recorded edits onto the existing ValetColumn instances in Columns rather
            // than replacing them, so anything holding those instances sees the new values. IDs
            // absent from Columns are skipped silently, and the dictionary is not cleared here.
            foreach (int collateralId in collateralChanges.Keys)
            {
                ValetColumn changedCollateral = model.Columns.FirstOrDefault(c => c.ID == collateralId);
                if (changedCollateral == null) continue;
                // The lookup uses the dictionary key, and ID itself is not copied; only the seven
                // fields below are transferred.
                ValetColumn changedCol = collateralChanges[collateralId];
                changedCollateral.BoardName = changedCol.BoardName;
                changedCollateral.ColIdCode = changedCol.ColIdCode;
                changedCollateral.ColIdDesc = changedCol.ColIdDesc;
                changedCollateral.Include = changedCol.Include;
                changedCollateral.PercentageOfMatch = changedCol.PercentageOfMatch;
                changedCollateral.SourceName = changedCol.SourceName;
                changedCollateral.Type = changedCol.Type;
            }
        }
        /// <summary>
        /// Updates ValetModel contents with correct Data
        /// </summary>
        /// <param name="model">Valet model ref</param>
        /// <param name="newValet">new Valet class</param>
        public static void BuildModel(this ValetModel model, TYPES_VLT.ValetClass newValet)
        {
            // ServerValet is set first because PopulateProperties, CreateColumns, BuildDataPreview
            // and BuildRelationships all read it.
            model.ServerValet = newValet;
            
            // Retrieve simple properties
            model.CleanModel();
            model.PopulateProperties();
            // CreateColumns must precede the next two steps: preview headers come from
            // model.Columns, and relationships resolve their columns by BoardName within Columns.
            model.CreateColumns();
            model.BuildDataPreview();
            model.BuildRelationships();
        }

        /// <summary>
        /// Returns cube list
        /// </summary>
        /// <param name="model">ValetModel</param>
        /// <param name="dd">DataDictionary</param>
        /// <returns>List</returns>
        public static List<CubeClass> GetCubeList(this ValetModel model, DataDictionary dd)
        {
            // Same projection as GetNewAndMergedCubes but without the SelectedDatabase guard, so
            // it returns a list even when no database is selected.
            return model.Cubes.Select(cube => new CubeClass
                                              {
                                                  CubeName = cube.SourceName,
                                                  Include = cube.Include,
                                                  MergeType = GetCubeMergeType(cube, dd)
                                              }).ToList();
        }
        
        /// <summary>
        /// Returns Entities tree
        /// </summary>
        /// <param name="model">ValetModel instance</param>
        /// <param name="dd">DataDictionary</param>
        /// <returns>Entity tree</returns>
        public static IList<IEntityTreeItem> GetEntitiesTree(this ValetModel model, DataDictionary dd)
        {
            // Builds the DataDictionary's normal entity tree, with every item included and named
            // by its Extended value.
            IList<IEntityTreeItem> newEntList = EntityTree.GetTree(dd.Roots_Normal, (ent, children) => new EntityTreeItem
                                                                                                     {
                                                                                                         Entity = ent,
                                                                                                         Include = true,
                                                                                                         EntityName = ent.Extended,
                                                                                                         Children = children
                                                                                                     });

            // The tree is flattened into a name-keyed lookup and the list is cleared. The returned
            // list therefore contains only roots reached through the model's relationships or
            // entities, while dictionary items remain available for merging.
            Dictionary<string, IEntityTreeItem> datadictionaryEnts = new Dictionary<string, IEntityTreeItem>();
            FillEntityDictionary(newEntList, datadictionaryEnts);
            newEntList.Clear();
            // Without relationships, each entity column becomes a childless root. The column is
            // fetched by position, using the entity's ID as an index into Columns.
            if (model.RelationshipsHierarchy.Count == 0)
            {
                foreach (ValetColumn entity in model.Entities)
                {
                    ManageRelation(newEntList, datadictionaryEnts, new RelationshipItem
                                                                   {
                                                                       ValetColumn = model.Columns.ToList()[entity.ID]
                                                                   });
                }

            }
            else
            {
                foreach (var entity in model.RelationshipsHierarchy)
                {
                    ManageRelation(newEntList, datadictionaryEnts, entity);
                }
            }
            return newEntList;
        }

        /// <summary>
        /// Adds one relationship root to the output tree, keyed by board name. When the name
        /// already exists in the lookup, the existing item is reused and extended and is marked
        /// Merged. Otherwise a new root and its children are created, all marked New.
        /// </summary>
        private static void ManageRelation(IList<IEntityTreeItem> tree, Dictionary<string, IEntityTreeItem> datadictionaryEnts, RelationshipItem root)
        {
            string rootBoardName = root.BoardName;
            
            if (datadictionaryEnts.ContainsKey(rootBoardName))
            {
                IEntityTreeItem currentEntity = datadictionaryEnts[rootBoardName];

                List<EntityTreeItem> childrenList = new List<EntityTreeItem>();
                foreach (RelationshipItem child in root.Children)
                {
                    // A child is Merged when its board name is already in the lookup, and New
                    // otherwise.
                    EntityTreeItem newEntityTreeItem = new EntityTreeItem
                                                       {
                                                           EntityName = child.BoardName,
                                                           Include = child.ValetColumn.Include,
                                                           MergeType = datadictionaryEnts.ContainsKey(child.BoardName) ? MergeTypeEnum.Merged : MergeTypeEnum.New
                                                       };
                    childrenList.Add(newEntityTreeItem);
                    // Newly seen children are registered, so a later root with the same board name
                    // attaches its children to this same item.
                    if (!datadictionaryEnts.ContainsKey(child.BoardName))
                    {
                        datadictionaryEnts.Add(child.BoardName, newEntityTreeItem);
                    }                
                }

                // Items built by GetTree may lack a Children list, so one is created before
                // appending.
                if (currentEntity.Children == null)
                {
                    currentEntity.Children =
                        new List<IEntityTreeItem>();
                }
                
                foreach (var eti in childrenList)
                {
                    currentEntity.Children.Add(eti);
                }
                ((EntityTreeItem) currentEntity).MergeType = MergeTypeEnum.Merged;
                tree.Add(currentEntity);
            }
            else
            {
                // In this branch, children are marked New without consulting the lookup, and they
                // are not registered in it; only the root is.
                List<IEntityTreeItem> children = new List<IEntityTreeItem>();
                foreach (RelationshipItem item in root.Children)
                {
                    children.Add(new EntityTreeItem
                                 {
                                     EntityName = item.BoardName,
                                     Include = item.ValetColumn.Include,
                                     MergeType = MergeTypeEnum.New
                                 });
                }

                EntityTreeItem newRootEntityTreeItem = new EntityTreeItem
                                                       {
                                                           MergeType = MergeTypeEnum.New,
                                                           Include = root.ValetColumn.Include,
                                                           Children = children,
                                                           EntityName = rootBoardName
                                                       };
                datadictionaryEnts.Add(rootBoardName,  newRootEntityTreeItem);
                tree.Add(newRootEntityTreeItem);

            }
        }
        /// <summary>
        /// Populate entities dictionaty with existing items
        /// </summary>
        /// <param name="list">IList to populate from</param>
        /// <param name="datadictionaryEnts">dictionaty to populate</param>
        private static void FillEntityDictionary(IList<IEntityTreeItem> list, Dictionary<string, IEntityTreeItem> datadictionaryEnts)
        {
            // Depth-first, parent before children. When a name repeats, the first item visited
            // wins.
            foreach (var eti in list)
            {
                if (!datadictionaryEnts.ContainsKey(eti.EntityName))
                {
                    datadictionaryEnts.Add(eti.EntityName, eti);
                }
                if (eti.Children != null && eti.Children.Count > 0)
                {
                    FillEntityDictionary(eti.Children, datadictionaryEnts);
                }
            }
        }
        /// <summary>
        /// Retuns list of mapped New and Merged entities
        /// </summary>
        /// <param name="model">Valet Model instance</param>
        /// <param name="dd">Data Dictionary instance</param>
        /// <returns>list</returns>
        public static List<EntityTreeItem> GetNewAndMergedEntities(this ValetModel model, DataDictionary dd)
        {
            List<EntityTreeItem> result = new List<EntityTreeItem>();
            // Includes every Entity-typed column whatever its Include flag. Items are named by
            // SourceName, while the merge check compares BoardName.
            var entities = model.Columns.Where(x => x.Type == ColTypeEnum.Entity).ToList();
            EntityTreeItem entityTreeItem;
            foreach (ValetColumn entity in entities)
            {
                entityTreeItem = new EntityTreeItem
                                 {
                                     EntityName = entity.SourceName,
                                     MergeType = entity.GetEntMergeType(dd),
                                     Include = entity.Include
                                 };
                result.Add(entityTreeItem);
            }
            return result;
        }
        /// <summary>
        /// Identifies the type of entity import: new or merged
        /// </summary>
        /// <param name="entity">ValetColumn</param>
        /// <param name="dataDictionary">DataDictionary</param>
        /// <returns>new or Merged</returns>
        private static MergeTypeEnum GetEntMergeType(this ValetColumn entity, DataDictionary dataDictionary)
        {
            // Only values in dd.Entities that are of type Entity are considered. A match requires
            // exact, case-sensitive equality between CoreEntity.Description and the column's
            // BoardName.
            bool exists = dataDictionary.Entities.Values.OfType<Entity>().FirstOrDefault(c => c.CoreEntity.Description == entity.BoardName) != null;
            if (!exists)
                return MergeTypeEnum.New;
            return MergeTypeEnum.Merged;
        }
        /// <summary>
        /// Get list of cubes
        /// </summary>
        /// <param name="model">ValetModel</param>
        /// <param name="dd">DataDictionary</param>
        /// <returns>List or null</returns>
        public static List<CubeClass> GetNewAndMergedCubes(this ValetModel model, DataDictionary dd)
        {
            // Returns null rather than an empty list when no database is selected, so callers must
            // handle null.
            if (string.IsNullOrEmpty(model.SelectedDatabase))
                return null;


            return model.Cubes.Select(cube => new CubeClass
                                                 {
                                                     CubeName = cube.SourceName,
                                                     Include = cube.Include,
                                                     MergeType = GetCubeMergeType(cube, dd)
                                                 }).ToList();
        }
        
        /// <summary>
        /// Identifies the cube import type (new or merged)
        /// </summary>
        /// <param name="cube">ValetColumn</param>
        /// <param name="dataDictionary">DataDictionary</param>
        /// <returns>new or Merged</returns>
        internal static MergeTypeEnum GetCubeMergeType(this ValetColumn cube, DataDictionary dataDictionary)
        {
            // A cube counts as Merged when any DataDictionary cube's Extended value equals its
            // SourceName exactly.
            bool exists = dataDictionary.Cubes.FirstOrDefault(c => c.Extended == cube.SourceName) != null;
            if (!exists)
                return MergeTypeEnum.New;
            return MergeTypeEnum.Merged;
        }
        /// <summary>
        /// Build relationships items
        /// </summary>
        /// <param name="model">Valet Model</param>
        internal static void BuildRelationships(this ValetModel model)
        {
            // Maps a parent column ID to its root RelationshipItem, so pairs sharing a parent end
            // up under one root.
            Dictionary<int, RelationshipItem> relationshipLib = new Dictionary<int, RelationshipItem>();
            // With no pairs, this returns early and leaves RelationshipsHierarchy and
            // RelationshipPairs as they were.
            if (model.ServerValet.Params.ColsLM == null || model.ServerValet.Params.ColsLM.Keys.Count == 0)
            {
                return;
            }
            // Each key is a (parent ColID, child ColID) pair, and its value is the pair's Active
            // flag.
            foreach (TypedPairFast<int, int> relationshipPair in model.ServerValet.Params.ColsLM.Keys)
            {
                RelationshipPair newRelationshipPair = new RelationshipPair{ Active = model.ServerValet.Params.ColsLM[relationshipPair] };

                // Grouping is one level deep and keyed only by First. For example, pairs (1,2),
                // (1,3) and (2,4) give root 1 with children 2 and 3, plus a separate root 2 with
                // child 4; the node for 2 under root 1 is a different RelationshipItem.
                if (relationshipLib.ContainsKey(relationshipPair.First))
                {
                    string childbname = model.ServerValet.Params.ColsParams[relationshipPair.Second].BoardName;
                    // Resolves the child by its first column with a matching BoardName; this
                    // yields null when no column has that name.
                    var childVc = model.Columns.FirstOrDefault(c => c.BoardName == childbname);
                    // Need to add a node rather than create a root
                    relationshipLib[relationshipPair.First].Children.Add(new RelationshipItem { ValetColumn = childVc, Parent = relationshipLib[relationshipPair.First] });

                    newRelationshipPair.Parent = relationshipLib[relationshipPair.First].ValetColumn;
                    newRelationshipPair.Child = childVc;

                }
                else
                { // Create and add a root node
                    // ColsParams is indexed by the ColIDs from the pair, and the resulting board
                    // names are then matched against Columns.
                    string parentBoardName = model.ServerValet.Params.ColsParams[relationshipPair.First].BoardName;
                    string childbname = model.ServerValet.Params.ColsParams[relationshipPair.Second].BoardName;
                    RelationshipItem parent = new RelationshipItem
                                              {
                                                  ValetColumn =
                                                      model.Columns.FirstOrDefault(
                                                          c => c.BoardName == parentBoardName)
                                              };
                    RelationshipItem child = new RelationshipItem 
                                             { 
                                                 ValetColumn =
                                                     model.Columns.FirstOrDefault(c => c.BoardName == childbname),
                                                 Parent = parent 
                                             };
                    parent.Children.Add(child);
                    relationshipLib.Add(relationshipPair.First, parent);
                    newRelationshipPair.Parent = parent.ValetColumn;
                    newRelationshipPair.Child = child.ValetColumn;
                }
                // RelationshipPairs is appended to, not replaced, so the pairs from every build
                // accumulate on the same collection.
                model.RelationshipPairs.Add(newRelationshipPair);
            }
            // Roots are taken in the order the dictionary returns them.
            model.RelationshipsHierarchy = relationshipLib.Values.ToList();
        }
        /// <summary>
        /// Get Valet Model properies from ValetClass
        /// </summary>
        /// <param name="model">Valet Model</param>
        internal static void PopulateProperties(this ValetModel model)
        {
            // RecordCount is Rmax plus one; for example, Rmax 99 gives 100.
            model.RecordCount = model.ServerValet.Params.Rmax + 1;
            model.ServerValet = model.ServerValet;
            // Alerts receives the server's Warnings.
            model.Alerts = model.ServerValet.Params.Warnings;
        }
        /// <summary>
        /// Create data table for data preview window
        /// </summary>
        /// <param name="model">Valet Model</param>
        internal static void BuildDataPreview(this ValetModel model)
        {
            // Adds one string column per model column, named by SourceName. DataTable rejects
            // duplicate column names, so two columns with the same SourceName make this throw.
            DataTable preview = new DataTable();
            foreach (ValetColumn c in model.Columns)
            {
                preview.Columns.Add(new DataColumn(c.SourceName));
            }

            // When no values or no column 0 exist, the preview keeps its headers but has no rows.
            if (model.ServerValet == null || model.ServerValet.Values == null || !model.ServerValet.Values.ContainsKey(0))
            {
                model.DataPreview = preview;
                return;
            }

            // The row count comes from the length of column 0's values, and each row then reads
            // the same index from every column.
            for (int i = 0; i < model.ServerValet.Values[0].Count(); i++)
            {
                DataRow newRow = preview.NewRow();

                foreach (TYPES_VLT.ValetColsParamsClass data in model.ServerValet.Params.ColsParams.Values)
                {
                    // Assigning to a column name the table lacks raises ArgumentException. That
                    // exception is ignored, so the cell stays DBNull and the row is still added.
                    try
                    {
                        newRow[data.SourceName] = model.ServerValet.Values[data.ColID][i];
                    }
                    catch (ArgumentException)
                    {
                    }
                }

                preview.Rows.Add(newRow);
            }
            model.DataPreview = preview;
        }
        /// <summary>
        /// Create columns from ValetClass
        /// </summary>
        /// <param name="model">Valet Model</param>
        internal static void CreateColumns(this ValetModel model)
        {
            // Builds a fresh collection and assigns it at the end, replacing Columns instead of
            // editing the old one.
            ObservableCollection<ValetColumn> newColumns = new ObservableCollection<ValetColumn>();
            foreach (TYPES_VLT.ValetColsParamsClass colParam in model.ServerValet.Params.ColsParams.Values)
            {
                // Empty names become the ColID in parentheses; for example, ColID 4 gives "(4)".
                // The change is written back into ServerValet.Params, so the preview and
                // relationship steps see the substituted names.
                colParam.SourceName = string.IsNullOrEmpty(colParam.SourceName)
                                      ? "(" + colParam.ColID + ")"
                                      : colParam.SourceName;
                colParam.BoardName = string.IsNullOrEmpty(colParam.BoardName)
                                     ? "(" + colParam.ColID + ")"
                                     : colParam.BoardName;
                newColumns.Add(ValetColumn.Create(colParam));
            }
            model.Columns = newColumns;
        }
        /// <summary>
        /// Set parameters depending on collateral action type
        /// </summary>
        internal static void CollateralsLogic(this ValetModel valetModel, ValetColumn currentCol, ValetColumn colToChange, IDictionary<int, ValetColumn> collateralChanges, Action<ValetColumn> setPropertiesAction)
        {
            // Nothing happens without a target column.
            if (colToChange == null) return;
            // When the target is the column being edited, the action applies to it directly and
            // nothing is recorded.
            if (currentCol != null && currentCol.ID == colToChange.ID)
            {
                setPropertiesAction.Invoke(currentCol);
                return;
            }

            // The target is re-resolved by ID within Columns, so the instance passed in need not
            // be the model's own.
            ValetColumn currCol = valetModel.Columns.FirstOrDefault(c => c.ID == colToChange.ID);
            if (currCol == null) return;
            // An already recorded change is edited again instead of being cloned a second time.
            if (collateralChanges.ContainsKey(currCol.ID))
            {
                setPropertiesAction.Invoke(collateralChanges[currCol.ID]);
                return;
            }
            // The first edit of a column works on the copy from Cloner.Clone, which is recorded
            // under its ID. The model's own column stays unchanged until ManageCollateralChanges
            // applies the recorded values.
            ValetColumn colToAdd = Cloner.Clone(currCol);
            setPropertiesAction.Invoke(colToAdd);
            collateralChanges.Add(colToAdd.ID, colToAdd);



        }

        
    }
}
