/*
 * Turns a data source chosen in a ValetModel into a ValetClass and then blends it into a selected
 * database. The source can be a local file, a remote file, an SQL statement or a connector query.
 * ProcessDataModelStep picks the route. Local and connector data are written to disk, parsed by
 * VLTSetValet and sent to the server for detection, while SQL output is treated as a remote file.
 * DetectRenew writes the user's column and relationship edits back into the server parameters
 * before they are detected again, and Blend relies on that step having no warnings. All server
 * work goes through the protected delegate fields, and ConverterXls is a separate static helper
 * that drives a COM workbook.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using BoardSharedStructures;
using ValetSharedStructures;
using Microsoft.Office.Interop.Excel;
using Exception = System.Exception;
using DataTable = System.Data.DataTable;

using ValetSharedStructures.TYPES_VLT;

namespace BoardClientLibrary.Valet
{
    public class ValetService
    {
        /// <summary>
        /// Every server call in this class goes through these delegates. They are invoked without
        /// null checks, so each one must be assigned before the method that uses it runs.
        /// </summary>
        protected Func<string, DataDictionary> GetDataDictionaryCallBack;
        protected Func<string, ValetClass, ValetParamsClass> ValetUploadAndDetectCallback;
        protected Func<string, string, bool, bool, string, ValetClass> ValetDetectRemoteFileCallback;
        protected Func<string, ODBCDataReadProtocol, string, bool, string> ValetSqltoCsvCallback;
        protected Func<string, List<BoardConnectorQuery>> BoardConnectorGetQueriesCallback;
        protected Func<string, BoardConnectorAdapter, BoardConnectorQuery, BoardConnectorConnection, DataTable> ExecuteQueryCallback;
        protected Func<string, ValetParamsClass, ValetParamsClass> DetectAndRenewCallback;
        protected Func<string, ValetParamsClass, bool, ServerResponse> ValetBlendCallback;
        protected Action<string, ServerResponse> CheckServerResponseForDdCallback;
        protected Func<string, string, bool> SaveProtocolCallBack;
        protected string ScreenTemplate { get; set; }
        protected string ScreenTemporalTemplate { get; set; }

        /// <summary>
        /// Blending happens only when a fresh detection pass reports no warnings. If there are any,
        /// it returns false and nothing is sent. On success it sends the parameters that
        /// DetectRenew just refreshed and passes the response on for a data dictionary check.
        /// </summary>
        public bool Blend(ValetModel model, bool replace)
        {
            try
            {
                var checkResult = DetectRenew(model);
                if (checkResult.Params.Warnings.Count > 0)
                    return false;
            }
            catch (Exception)
            {
                throw;
            }

            var response = ValetBlendCallback(model.SelectedDatabase, model.ServerValet.Params, replace);
            CheckServerResponseForDdCallback(model.SelectedDatabase, response);
            return true;

        }

        /// <summary>
        /// Sends the parsed valet to the server and replaces its Params with the server's result.
        /// The same instance is returned, so the caller's object is changed in place.
        /// </summary>
        public ValetClass UploadAndDetect(ValetClass valetClass, string selectedDatabase)
        {
            var valetParams = ValetUploadAndDetectCallback(selectedDatabase, valetClass);
            valetClass.Params = valetParams;
            return valetClass;
        }

        /// <summary>
        /// An ArgumentException from parsing is swallowed, which leaves vclass null. Both that case
        /// and a null return from VLTSetValet end in the same "unsupported format"
        /// NullReferenceException.
        /// </summary>
        public ValetClass CreateValetFromFile(ValetModel model, string datasourceName, string sourceFileName, string finalFileName)
        {
            ValetSharedStructures.ValetMethods.ValetDateNamesLoad();
            var values = new Dictionary<int, string[]>();
            ValetClass vclass = null;
            try
            {
                // FlatMode and its negation are passed as two separate flags, so exactly one of
                // them is always true. The parsed rows come back through values.
                vclass = ValetSharedStructures.ValetMethods.VLTSetValet(sourceFileName, datasourceName, finalFileName, false, out values, false, model.FlatMode, !model.FlatMode, true, model.Encoding);
            }
            catch (ArgumentException)
            {
            }
            if (vclass == null)
            {
                throw new NullReferenceException(string.Format("The file \"{0}\" does not appear to be in a supported format", sourceFileName));
            }
            var result = UploadAndDetect(vclass, model.SelectedDatabase);
            // The parsed rows are attached after the server round trip, because UploadAndDetect
            // replaces only Params.
            result.Values = values;
            return result;
        }

        /// <summary>
        /// Only the remote-file case returns a valet here, and the local-file case throws. Any
        /// other model gets null.
        /// </summary>
        public ValetClass Detect(ValetModel model)
        {
            if (model.IsRemoteFile)
                return ValetDetectRemoteFileCallback(model.SelectedDatabase, model.FileName, false, model.FlatMode, model.Encoding);
            if (ValetExtensions.IsLocalFileMode(model))
            {
                throw new NotImplementedException();
            }
            return null;
        }

        /// <summary>
        /// The checks run in order and the first matching mode wins, so a model that is both local
        /// and remote is handled as local. filename receives the file that was actually parsed.
        /// cleanFile is set to true only when a temporary file was written, and is left untouched
        /// otherwise. An invalid model, or one matching no mode, returns null.
        /// </summary>
        public ValetClass ProcessDataModelStep(ValetModel model, Func<BoardConnectorQuery, BoardConnectorAdapter> getAdapterForClientCallback, ref string filename, ref bool cleanFile)
        {
            ValetClass result = null;
            if (!ValetExtensions.IsModelValid(model))
                return null;

            if (ValetExtensions.IsLocalFileMode(model))
                result = ProcessLocalFile(model, ref filename, ref cleanFile);
            else if (ValetExtensions.IsRemoteFileMode(model))
                result = Detect(model);
            else if (ValetExtensions.IsSqlStatementMode(model))
                result = ProcessSqlStatement(model);
            else if (model.BoardConnectorQuery != null)
                result = ProcessBoardConnector(model, getAdapterForClientCallback, ref filename, ref cleanFile);

            return result;
        }

        public string ValetSqltoCsv(string selecteddb, ODBCDataReadProtocol protocol, string tablename, bool flatMode)
        {
            return ValetSqltoCsvCallback(selecteddb, protocol, tablename, flatMode);
        }

        /// <summary>
        /// Only cubes and entities marked Include are counted, split into Merged and New. The
        /// relationship count covers every pair, whether or not it is Active.
        /// </summary>
        public NewMergeSummary ManageNewAndMergedCounts(ValetModel model, DataDictionary dd)
        {
            var summary = new NewMergeSummary();
            var cubes = ValetExtensions.GetNewAndMergedCubes(model, dd).Where(x => x.Include).ToList();
            summary.MergedCubesCount = cubes.FindAll(c => c.MergeType == MergeTypeEnum.Merged).Count;
            summary.NewCubesCount = cubes.FindAll(c => c.MergeType == MergeTypeEnum.New).Count;
            var entities = ValetExtensions.GetNewAndMergedEntities(model, dd).Where(x => x.Include).ToList();
            var merged = entities.FindAll(c => c.MergeType == MergeTypeEnum.Merged);
            summary.MergedEntitiesCount = merged.Count;
            summary.NewEntitiesCount = entities.FindAll(c => c.MergeType == MergeTypeEnum.New).Count;
            summary.NewRelationshipsCount = model.RelationshipPairs.Count;
            return summary;
        }

        /// <summary>
        /// Copies the grid edits into the server parameters before detection is run again. Each
        /// column is looked up in ColsParams by its ID, and an unchecked Include becomes ColIgnore.
        /// </summary>
        public ValetClass DetectRenew(ValetModel model)
        {
            foreach (var column in model.Columns)
            {
                var col = model.ServerValet.Params.ColsParams[column.ID];
                col.BoardName = column.BoardName;
                col.ColIDcode = column.ColIdCode;
                col.ColIDdesc = column.ColIdDesc;
                col.ColIgnore = !column.Include;
                col.ColType = column.Type;
            }
            foreach (var relationshipPair in model.RelationshipPairs)
            {
                // The key is the (parent ID, child ID) pair, so assigning it overwrites any
                // earlier entry for the same pair instead of adding a duplicate.
                model.ServerValet.Params.ColsLM[new BoardUtilities.TypedPairFast<int, int>(relationshipPair.Parent.ID, relationshipPair.Child.ID)] = relationshipPair.Active;
            }
            var result = DetectAndRenewCallback(model.SelectedDatabase, model.ServerValet.Params);
            // A null result from the server keeps the current parameters, and the model is not
            // rebuilt.
            if (result == null)
                return model.ServerValet;
            model.ServerValet.Params = result;
            // The model's columns and relationships are rebuilt from the new parameters, so grid
            // state reflects what the server detected.
            ValetExtensions.BuildModel(model, model.ServerValet);
            return model.ServerValet;
        }

        public bool SaveProtocol(string dbName, string valetProtocolName)
        {
            return SaveProtocolCallBack(dbName, valetProtocolName);
        }

        private ValetClass ProcessLocalFile(ValetModel model, ref string filename, ref bool cleanFile)
        {
            // Excel input is first converted to a CSV in the temp folder, and that copy is what
            // gets parsed. For example, C:\data\Book.xlsx becomes <temp>\Book.csv~ and cleanFile
            // is set. Other files are parsed where they are.
            if (ValetExtensions.IsExcelFile(model))
            {
                filename = Path.Combine(Path.GetTempPath(), Path.GetFileName(model.FileName).Replace(Path.GetExtension(model.FileName), ".csv~"));
                ValetMethods.ValetXLStoCSVfile(model.FileName, filename, false);
                cleanFile = true;
            }
            else
                filename = model.FileName;

            // The datasource name is the bare file name of the original file, even when a
            // converted copy is parsed.
            return CreateValetFromFile(model, Path.GetFileName(model.FileName), model.FileName, filename);
        }

        private ValetClass ProcessBoardConnector(ValetModel model, Func<BoardConnectorQuery, BoardConnectorAdapter> getAdapterForClientCallback, ref string filename, ref bool cleanFile)
        {
            // The query is matched by name against the server's current list, so the server's
            // stored definition and connection are used rather than the copy held by the model.
            var queries = BoardConnectorGetQueriesCallback(model.SelectedDatabase);
            var query = queries.Find(x => x.Name == model.BoardConnectorQuery.Name);
            var adapter = getAdapterForClientCallback(query);
            DataTable table = null;
            try
            {
                table = ExecuteQueryCallback(model.SelectedDatabase, adapter, query, query.Connection);
            }
            catch
            {
                throw;
            }
            // A null table yields null without creating a temporary file.
            if (table == null)
                return null;
            // Results are written as tab-separated, quoted text to a new temporary file. That file
            // is reported back through filename and cleanFile, and the query name serves as both
            // datasource and source name.
            var tempFileName = Path.GetTempFileName();
            using (var writer = new StreamWriter(tempFileName))
            {
                WriteDataTable(table, writer, true);
            }
            filename = tempFileName;
            cleanFile = true;
            return CreateValetFromFile(model, model.BoardConnectorQuery.Name, model.BoardConnectorQuery.Name, tempFileName);
        }

        private ValetClass ProcessSqlStatement(ValetModel model)
        {
            var odbcProtocol = new ODBCDataReadProtocol();
            odbcProtocol.ProtocolConnection.ConName = model.ConnectionString;
            odbcProtocol.SqlSelect = model.Statement;
            // The server runs the statement and returns the path of the CSV it produced. An empty
            // path means no result, and null is returned.
            string tempQueryResultPath = ValetSqltoCsv(model.SelectedDatabase,
                                                       odbcProtocol,
                                                       model.TableName,
                                                       model.FlatMode);
            if (String.IsNullOrEmpty(tempQueryResultPath))
                return null;
            // Only the file name part is kept and the model is switched to remote mode. This
            // changes the caller's model so that Detect takes its remote branch for the
            // server-side file.
            model.FileName = Path.GetFileName(tempQueryResultPath);
            model.IsRemoteFile = true;
            return Detect(model);
        }

        /// <summary>
        /// Every header and cell is quoted, and fields are separated by tabs. A DBNull cell is
        /// written as an empty quoted value.
        /// </summary>
        private void WriteDataTable(DataTable sourceTable, TextWriter writer, bool includeHeaders)
        {
            if (includeHeaders)
            {
                var headerValues = sourceTable.Columns.OfType<DataColumn>().Select(column => QuoteValue(column.ColumnName));
                writer.WriteLine(String.Join("\t", headerValues));
            }
            IEnumerable<String> items = null;

            foreach (DataRow row in sourceTable.Rows)
            {
                items = row.ItemArray.Select(obj => QuoteValue(obj.ToString()));
                writer.WriteLine(String.Join("\t", items));
            }

            writer.Flush();
        }

        private string QuoteValue(string value)
        {
            // Embedded quotes are doubled. For example, He said "hi" is written as "He said
            // ""hi""".
            return "\"" + value.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// Opens the file through COM and saves it over the same path in the xlOpenXMLWorkbook
        /// format. Every optional argument is passed as Missing.Value.
        /// </summary>
        public static void ConverterXls(String filepath)
        {
            Application app = null;
            Workbook workbook = null;
            try
            {
                app =
                    (Application)
                    Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046")));
                // Alerts are turned off so that overwriting the existing file does not raise a
                // prompt.
                app.DisplayAlerts = false;
                workbook = app.Workbooks.Open(filepath,
                                            Missing.Value,
                                            Missing.Value,
                                            Missing.Value,
                                            Missing.Value,
                                            Missing.Value,
                                            Missing.Value,
                                            Missing.Value,
                                            Missing.Value,
                                            Missing.Value,
                                            Missing.Value,
                                            Missing.Value,
                                            Missing.Value,
                                            Missing.Value,
                                            Missing.Value);
                
                if (workbook != null)
                    workbook.SaveAs(filepath,
                              XlFileFormat.xlOpenXMLWorkbook,
                              Missing.Value,
                              Missing.Value,
                              Missing.Value,
                              Missing.Value,
                              XlSaveAsAccessMode.xlNoChange,
                              Missing.Value,
                              Missing.Value,
                              Missing.Value,
                              Missing.Value,
                              Missing.Value);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // This runs even when Open or SaveAs throws. The workbook is closed without saving
                // and the application is quit, and each COM object is released so no process is
                // left running.
                if (workbook != null)
                {
                    workbook.Close(false);
                    Marshal.ReleaseComObject(workbook);
                }
                if (app != null)
                {
                    app.Quit();
                    Marshal.ReleaseComObject(app);
                }
            }
        }

    }
}
