/*
 * Writes the whole content of a FlowDocument to an RTF file. The path comes from the constructor
 * or, if that is empty, from the screen's SaveRTFFilePath. Print checks base.Print, resolves the
 * path and saves under a wait cursor. After a save attempt it always rearranges screen objects,
 * clears the cursor and notifies the action. SaveFile writes the same RTF before deferring to the
 * base, and NewFile empties the document's blocks.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.IO;
using BoardUtilities;
using BoardSharedStructures;


namespace BoardClientLibrary
{
    internal class PrintManagerRTF : PrintManagerBase, IDisposable
    {
        private FlowDocument            m_document;

        public PrintManagerRTF(Screen screen, FlowDocument document, Procedures.Action.ISyncronizedAction action)
        {
            m_action = action;
            m_screen = screen;
            m_document = document;
        }

        public override string GetExtension()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Presetting FileCreationPath lets Print skip the screen's SaveRTFFilePath fallback.
        /// </summary>
        public PrintManagerRTF(Screen screen, FlowDocument document, string filePath, Procedures.Action.ISyncronizedAction action)
        {
            m_action = action;
            m_screen = screen;
            m_document = document;
            FileCreationPath = filePath;
        }

        public override bool Print()
        {
            // Returning here, or at the missing-path check below, happens outside the try, so the
            // action is not notified and screen objects are not rearranged.
            if (!base.Print())
                return false;

            if (string.IsNullOrEmpty(FileCreationPath))
                FileCreationPath = m_screen.SaveRTFFilePath;

            // This is reached when neither the constructor nor the screen supplied a path; null
            // and empty strings are treated alike.
            if (string.IsNullOrEmpty(FileCreationPath))
            {
                BoardUtilities.BoardMessageBox.Show("Please specify a location for the RTF document.");
                return false;//Code:The document must have a Full path name
            }
            try
            {
                MouseManager.SetWait();
                SaveRTF();
            }
            catch (Exception)
            {
                // Any exception from SaveRTF, including a failure to create the file, is caught
                // and shown here, and the finally block still runs before false is returned.
                BoardUtilities.BoardMessageBox.Show("Unable to save the document", "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                return false;
            }
            finally
            {
                // Runs on success and after the catch, so cleanup and completion notification
                // happen for every save attempt.
                RearrangeScreenObjects(); 
                MouseManager.SetToNull();
                NotifyProcedureActionCompleted();
            }
            return true;
        }
        
        private void SaveRTF()
        {
            // The range spans ContentStart to ContentEnd, so the entire document is saved, not a
            // selection.
            TextRange tr = new TextRange(m_document.ContentStart, m_document.ContentEnd);
            // File.Create overwrites an existing file, and the using block closes the stream even
            // if Save throws.
            using (FileStream fs = File.Create(FileCreationPath))
            {
                tr.Save(fs, DataFormats.Rtf);
            }
        }

        protected override void SaveFile(SaveCompletedDelegate callback, object callbackParameter)
        {
            // If SaveRTF throws, base.SaveFile and its callback are never reached.
            SaveRTF();
            base.SaveFile(callback, callbackParameter);
        }

        protected override void NewFile()
        {
            // Clearing the blocks empties the shared FlowDocument in place, which also affects
            // anyone else holding it.
            m_document.Blocks.Clear();
        }

        protected override bool GenerateCore()
        {
            return true;
        }

        protected override void CloseApplication()
        {
        }

        protected override void CompletedOperation()
        {
        }
        public void Dispose()
        {
        }
}
}
