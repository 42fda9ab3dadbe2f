/*
 * Flattens a DataSet whose tables are linked by DataRelations into one table of string columns,
 * and renders the first table as tab-separated text. GenerateFlattenedDataSet seeds one flattened
 * row per first-table row, and GenerateRow walks child relations recursively, merging a single
 * child into the current row or copying the row once per child. Rows that were copied this way are
 * marked in a temporary dirty column and deleted at the end, leaving roughly one row per path from
 * a parent to its descendants.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace BoardClientLibrary.Extensions
{
    public static class DataSetExtensions
    {
        /// <summary>
        /// Marker column for flattened rows that were copied once per child; it is removed before
        /// GenerateFlattenedDataSet returns.
        /// </summary>
        public const string DirtyCol = "__DIRTY__";
        public const string DatabaseCol = "Database";

        public static List<string> GetColumnNames(this DataTable layoutResultsDataTable)
        {
            var colNames = new List<string>();
            // A table with columns but no rows yields no names, so its columns are neither added
            // to the flattened table nor copied by SetValues.
            if (layoutResultsDataTable == null || layoutResultsDataTable.Rows.Count == 0)
                return colNames;

            foreach (DataColumn dataColumn in layoutResultsDataTable.Columns)
            {
                colNames.Add(dataColumn.ColumnName);
            }

            return colNames;
        }

        /// <summary>
        /// Copies values by column name, so every source column must exist in the destination or
        /// the indexer throws.
        /// </summary>
        public static void SetValues(this DataRow sourceDataRow, DataRow destinationDataRow)
        {
            List<string> lstColumns = GetColumnNames(sourceDataRow.Table);
            foreach (string col in lstColumns)
            {
                // Null values are skipped so they do not overwrite values already copied from
                // another level.
                if (col != DirtyCol && sourceDataRow[col] != DBNull.Value)
                {
                    destinationDataRow[col] = sourceDataRow[col];
                }
            }
        }

        public static void GenerateRow(this DataRow drsource, DataRow parentFlattenedRow, DataSet dsflattened)
        {
            if (drsource.Table.ChildRelations.Count > 0)
            {
                foreach (DataRelation dr in drsource.Table.ChildRelations)
                {
                    // An exception on one relation is swallowed and the remaining relations are
                    // still processed.
                    try
                    {
                        var drChildren = drsource.GetChildRows(dr);
                        if (drChildren.Length == 1)
                        {
                            // A single child merges into the same flattened row and recursion
                            // continues on it.
                            drChildren[0].SetValues(parentFlattenedRow);
                            drChildren[0].GenerateRow(parentFlattenedRow, dsflattened);
                        }
                        else
                        {
                            foreach (DataRow child in drChildren)
                            {
                                var newflattenedrow = dsflattened.Tables[0].NewRow();
                                // Parent values are copied last, so on shared column names they
                                // overwrite those of drsource and child.
                                drsource.SetValues(newflattenedrow);
                                child.SetValues(newflattenedrow);
                                parentFlattenedRow.SetValues(newflattenedrow);
                                dsflattened.Tables[0].Rows.Add(newflattenedrow);
                                // The parent row is marked for deletion because its data now lives
                                // in the per-child copies.
                                parentFlattenedRow[DirtyCol] = true;
                                child.GenerateRow(newflattenedrow, dsflattened);
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Writes a header line and one line per row of the first table only, replacing newlines
        /// and tabs in values with spaces so each row stays on one line.
        /// </summary>
        public static string CreateDataSetString(this DataSet ds)
        {
            var sb = new StringBuilder();
            if (ds == null || ds.Tables == null || ds.Tables.Count == 0) return sb.ToString();
            sb.AppendLine(string.Join("\t", ds.Tables[0].Columns.Cast<DataColumn>().Select(arg => arg.ColumnName)));
            foreach (DataRow dataRow in ds.Tables[0].Rows)
            {
                sb.AppendLine(string.Join("\t",
                                          dataRow.ItemArray.Select(arg => arg.ToString().Replace('\n', ' ').Replace('\t', ' '))));
            }
            return sb.ToString();
        }

        public static DataSet GenerateFlattenedDataSet(this DataSet dsSource)
        {
            DataSet dsFlattened = new DataSet();
            if (dsSource == null || dsSource.Tables == null || dsSource.Tables.Count == 0) return dsFlattened;
            // The single flattened table is named after the source DataSet.
            var dtFlattened = dsFlattened.Tables.Add(dsSource.DataSetName);
            foreach (DataTable dataTable in dsSource.Tables)
            {
                List<string> lstColumns = GetColumnNames(dataTable);
                foreach (string col in lstColumns)
                {
                    if (!dtFlattened.Columns.Contains(col))
                    {
                        // All columns are typed string, so copied values of other types are stored
                        // converted.
                        dtFlattened.Columns.Add(col, typeof(string));
                    }
                }
            }
            dtFlattened.Columns.Add(DirtyCol, typeof(bool));

            // Only first-table rows seed the output; other tables contribute through relations.
            foreach (DataRow row in dsSource.Tables[0].Rows)
            {
                var newrow = dsFlattened.Tables[0].NewRow();
                // copy the original parent values
                row.SetValues(newrow);
                dsFlattened.Tables[0].Rows.Add(newrow);
                row.GenerateRow(newrow, dsFlattened);
            }
            // The filter matches only rows whose dirty flag was set to true.
            foreach (DataRow row in dsFlattened.Tables[0].Select(DirtyCol + "=true"))
            {
                row.Delete();
            }
            dsFlattened.Tables[0].Columns.Remove(DirtyCol);
            // AcceptChanges commits the deletions so marked rows are actually removed.
            dsFlattened.AcceptChanges();
            return dsFlattened;
        }
    }
}
