/*
 * Static entry points that turn a screen, or Office files already on disk, into documents.
 * RefreshOfficeFile resolves a path into one or more files and passes each to RefreshFile, which
 * probes for a lock when saving and then picks a Word, Excel or PowerPoint print manager by
 * extension. The Generate and Broadcast methods each build one print manager for the given screen
 * and action, then call Print or Broadcast on it. XPS, PDF and RTF generation need a save path on
 * the screen; without one they show a message and mark the action completed instead of printing.
 */
using System;
using System.IO;
using System.Windows;
using BoardSharedStructures;
using BoardUtilities;
using System.Windows.Controls;


namespace BoardClientLibrary
{
    public class DocumentGeneration
    {
     
        /// <summary>
        /// Accepts three path shapes: a folder ending in a separator, such as "Reports\", a
        /// wildcard pattern such as "Reports\*.xlsx", or one file. A null or empty path does
        /// nothing.
        /// </summary>
        public static void RefreshOfficeFile(string path, ClientFilters filters, Procedures.Action.ISyncronizedAction action, bool printFile, bool saveFile)
        {

            if (!string.IsNullOrEmpty(path))
            {
                // The path is expanded by Utils.ParseFilePath, with no procedure context, before
                // any file-system test runs on it.
                path = Utils.ParseFilePath(path, (Procedures.ProcedureContext)null);
                
                // GetFileName returns an empty string when the path ends in a separator, so the
                // path is treated as a folder and every file directly inside it is refreshed,
                // without subfolders.
                if (string.IsNullOrEmpty(System.IO.Path.GetFileName(path)))
                {
                    foreach (string file in Directory.GetFiles(path))
                    {
                        // RefreshFile returns true or throws, so in practice a locked-file
                        // exception is what ends the loop, and it reaches the caller.
                        if (RefreshFile(file, filters, action, printFile, saveFile) == false) { break; }
                    }

                }
                else if (System.IO.Path.GetFileName(path).Contains("*")
                    || System.IO.Path.GetFileName(path).Contains("?"))
                {
                    // The file-name part becomes the search pattern over its own directory; for
                    // example "Reports\Q*.docx" searches "Reports" for "Q*.docx".
                    foreach (var file in Directory.GetFiles(System.IO.Path.GetDirectoryName(path), System.IO.Path.GetFileName(path)))
                    {
                        if (RefreshFile(file, filters, action, printFile, saveFile) == false) { break; }

                    }

                }
                else
                {
                    // A single named file is refreshed directly; any exception goes straight to
                    // the caller.
                    RefreshFile(path, filters, action, printFile, saveFile);
                }
            }
        }

        /// <summary>
        /// Returns true to let folder and pattern loops continue; a lock found while saving is
        /// raised as a BoardClientException instead.
        /// </summary>
        private static bool RefreshFile(string file, ClientFilters filters, Procedures.Action.ISyncronizedAction action, bool printFile, bool saveFile)
        {
            // Names starting with "~$" are Office owner files that sit next to open documents;
            // they are skipped and reported as success so the loop moves on.
            if (System.IO.Path.GetFileName(file).StartsWith("~$") == true)
            {
                return true;
            }
            
            if (saveFile)
            {

                Stream stream = null;
                
                try
                {
                    // Opening with FileShare.None fails with an IOException while any other
                    // process holds the file; the stream only probes access and is closed at once
                    // in finally.
                    stream = File.Open(file, FileMode.Open, FileAccess.Read, FileShare.None);

                }
                catch (IOException e) when (!(e is FileNotFoundException) && !(e is DirectoryNotFoundException))
                {
                    // Missing-file and missing-directory errors are excluded by the filter and
                    // propagate unchanged; any other IOException becomes a localized "locked"
                    // error.
                    throw new BoardClientException(string.Format(BoardUtilities.Globalization.Localize.Me("The file {0} is locked"), file), ExceptionTypeEnum.ErrorMessage);

                }
                finally
                {
                    if (stream != null)
                    {
                        stream.Close();
                       
                    }
                }
            }
           
            string extension = System.IO.Path.GetExtension(file);
            // The switch compares exact lowercase strings, so ".DOCX" or any other extension
            // matches no case and the file is left untouched.
            switch (extension)
            {
                case ".docx":
                    // No screen is passed because an existing file is refreshed; the installed
                    // Word version is looked up on every call.
                    PrintManagerWord wordManager = new PrintManagerWord(null, ReportingUtilities.FindOfficeVersion(BoardUtilities.OfficeApplication.Word), action);
                    wordManager.RefreshDocument(file, filters, printFile, saveFile);
                    break;

                case ".xlsx":
                    // The false argument is the flag that BroadcastExcel passes as
                    // useExcelFormulas, so refreshed workbooks are built without it.
                    PrintManagerExcel excelManager = new PrintManagerExcel(null, action, false);
                    excelManager.RefreshDocument(file, filters, printFile, saveFile);
                    break;

                case ".pptx":
                    PrintManagerPPT powerPointManager = new PrintManagerPPT(null, action);
                    powerPointManager.RefreshDocument(file, filters, printFile, saveFile);
                    break;
            }

            return true;
        }

        /// <summary>
        /// Delegates to a screen-bound Excel manager; useExcelFormulas goes to its constructor, and
        /// the path, ids and message body go to Broadcast.
        /// </summary>
        public static void BroadcastExcel(Screen screen, string strPath, System.Guid guidDataViewID, System.Guid guidBlockID, Procedures.Action.ISyncronizedAction action, string messageBody, bool useExcelFormulas)
        {
            PrintManagerExcel printManager = new PrintManagerExcel(screen, action, useExcelFormulas);
            printManager.Broadcast(strPath, guidDataViewID, guidBlockID, messageBody);
        }

        /// <summary>
        /// Detects the installed Word version, then prints the screen through the Word manager.
        /// </summary>
        public static void GenerateWord(Screen screen, Procedures.Action.ISyncronizedAction action)
        {
            PrintManagerWord printManager = new PrintManagerWord(screen, ReportingUtilities.FindOfficeVersion(BoardUtilities.OfficeApplication.Word), action);
            printManager.Print();

        }

        /// <summary>
        /// Same as the overload above, but with an Office version chosen by the caller.
        /// </summary>
        public static void GenerateWord(Screen screen, OfficeVersion officeVersion, Procedures.Action.ISyncronizedAction action)
        {
            PrintManagerWord printManager = new PrintManagerWord(screen, officeVersion, action);
            printManager.Print();

        }
        public static void BroadcastWord(Screen screen, string strPath, System.Guid guidDataViewID, System.Guid guidBlockID, Procedures.Action.ISyncronizedAction action, string messageBody)
        {
            PrintManagerWord printManager = new PrintManagerWord(screen, ReportingUtilities.FindOfficeVersion(BoardUtilities.OfficeApplication.Word), action);
            printManager.Broadcast(strPath, guidDataViewID, guidBlockID, messageBody);
        }

        /// <summary>
        /// The XPS target path comes from the screen itself; when it is empty the action is marked
        /// completed so it ends without output.
        /// </summary>
        public static void GenerateXPS(Screen screen, Procedures.Action.ISyncronizedAction action)
        {
            string filePath = screen.SaveXPSFilePath;
            if (string.IsNullOrEmpty(filePath))
            {
                BoardMessageBox.Show("Please specify a location for the XPS document.");
                action.OperationCompleted = true;
                return;
            }
            {
                PrintManagerInfragistics printManager = new PrintManagerInfragistics(screen, null, action, PrintManagerInfragistics.ElaborationType.XPS);
                printManager.Print();
            }
        }
        /// <summary>
        /// No path check here; strPath is handed to Broadcast as given.
        /// </summary>
        public static void BroadcastXPS(Screen screen, string strPath, System.Guid guidDataViewID, System.Guid guidBlockID,  Procedures.Action.ISyncronizedAction action, string messageBody)
        {
            PrintManagerInfragistics printManager = new PrintManagerInfragistics(screen, null, action, PrintManagerInfragistics.ElaborationType.XPS);
            printManager.Broadcast(strPath, guidDataViewID, guidBlockID, messageBody);
        }


        /// <summary>
        /// Same flow as GenerateXPS, with the PDF save path and the PDF elaboration type.
        /// </summary>
        public static void GeneratePDF(Screen screen, Procedures.Action.ISyncronizedAction action)
        {
            {
                string filePath = screen.SavePDFFilePath;
                if (string.IsNullOrEmpty(filePath))
                {
                    BoardMessageBox.Show("Please specify a location for the PDF document.");
                    action.OperationCompleted = true;
                    return;
                }
                {
                    PrintManagerInfragistics printManager = new PrintManagerInfragistics(screen, null, action, PrintManagerInfragistics.ElaborationType.PDF);
                    printManager.Print();
                }
            }

        }

        public static void BroadcastPDF(Screen screen, string strPath, System.Guid guidDataViewID, System.Guid guidBlockID, Procedures.Action.ISyncronizedAction action, string messageBody)
        {
            PrintManagerInfragistics printManager = new PrintManagerInfragistics(screen, null, action, PrintManagerInfragistics.ElaborationType.PDF);
            printManager.Broadcast(strPath, guidDataViewID, guidBlockID, messageBody);
        }


        /// <summary>
        /// Same empty-path guard, using the RTF save path; the flow-document manager is created
        /// with its flag set to true.
        /// </summary>
        public static void GenerateRTF(Screen screen, Procedures.Action.ISyncronizedAction action)
        {
            {
                string filePath = screen.SaveRTFFilePath;
                if (string.IsNullOrEmpty(filePath))
                {
                    BoardMessageBox.Show("Please specify a location for the RTF document.");
                    action.OperationCompleted = true;
                    return;
                }
                {
                    PrintManagerFlowDocument printManager = new PrintManagerFlowDocument(screen, true, action);
                    printManager.Print();
                }
            }

        }

        public static void BroadcastRTF(Screen screen, string strPath, System.Guid guidDataViewID, System.Guid guidBlockID, Procedures.Action.ISyncronizedAction action, string messageBody)
        {
            PrintManagerFlowDocument printManager = new PrintManagerFlowDocument(screen, true, action);
            printManager.Broadcast(strPath, guidDataViewID, guidBlockID, messageBody);
        }

        public static void GeneratePPT(Screen screen, Procedures.Action.ISyncronizedAction action)
        {
            PrintManagerPPT printManager = new PrintManagerPPT(screen, action);
            printManager.Print();
        }

        public static void BroadcastPPT(Screen screen, string strPath, System.Guid guidDataViewID, System.Guid guidBlockID, Procedures.Action.ISyncronizedAction action, string messageBody)
        {
            PrintManagerPPT printManager = new PrintManagerPPT(screen, action);
            printManager.Broadcast(strPath, guidDataViewID, guidBlockID, messageBody);
        
        }

        /// <summary>
        /// Unlike the other Broadcast methods, this one also takes a body block id, passed as the
        /// last argument.
        /// </summary>
        public static void BroadcastTxt(Screen screen, string strPath, Guid guidDataViewId, Guid guidBlockId, Guid guidBodyBlockId, Procedures.Action.ISyncronizedAction action, string messageBody)
        {
            PrintManagerTxt printManager = new PrintManagerTxt(screen, action);
            printManager.Broadcast(strPath, guidDataViewId, guidBlockId, messageBody, guidBodyBlockId);

        }
    }
}
