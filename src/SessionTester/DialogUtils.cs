/*
 * Lets the user pick a folder with a Windows Forms folder browser, either to record a session into
 * or to play one from, starting at the user's Personal folder. The recording path empties the
 * chosen folder, but first asks for three confirmations in a row if the folder has any content.
 * The playing path returns the choice unchanged. Both return null when the user cancels, and the
 * recording path also returns null when deletion fails, so callers must handle null.
 */
using System;
using System.Windows;
using BoardUtilities.Globalization;
using System.IO;

namespace SessionTester
{
    class DialogUtils
    {
        /// <summary>
        /// Return a valid folder name, to be used as the recording folder.
        /// If the selected folder is not empty the file and folders inside it will be permanently deleted
        /// </summary>
        /// <returns></returns>
        public static string GetRecordingFolder()
        {
            System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();

            fbd.Description = BoardUtilities.Globalization.Localize.Me("(debug) Please select the folder that will contain the session.\r\n" +
                "Important: any content of the selected directory will be deleted.");
            fbd.ShowNewFolderButton = true;
            fbd.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);


            // Cancelling or closing the browser gives null before any folder is checked or
            // deleted.
            if (fbd.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return null;

            // Empty folders skip all prompts; the cleanup loops below then find nothing to delete.
            if (Directory.GetFiles(fbd.SelectedPath).Length > 0 || Directory.GetDirectories(fbd.SelectedPath).Length > 0)
            {
                // Each of the three prompts must be answered Yes, Yes, then OK. Any other answer
                // returns null and leaves the folder untouched.
                if (BoardUtilities.BoardMessageBox.Show("(debug) Selected directory is not empty. Do you really want to continue" +
                    " and delete its contents?", "", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                {
                    return null;
                }
                else if (BoardUtilities.BoardMessageBox.Show(string.Format(BoardUtilities.Globalization.Localize.Me("(debug) Are you *really* sure you want to delete any content of {0}?"), fbd.SelectedPath), "",
                     MessageBoxButton.YesNo, MessageBoxImage.Exclamation, false) != MessageBoxResult.Yes)
                {
                    return null;
                }
                else if (BoardUtilities.BoardMessageBox.Show(string.Format(BoardUtilities.Globalization.Localize.Me("(debug) This is your last chance! If you click 'ok' any file or directory inside {0} will be deleted."), fbd.SelectedPath),
                        "", MessageBoxButton.OKCancel, MessageBoxImage.Hand, false) != MessageBoxResult.OK)
                {
                    return null;
                }
            }

            // Deletes top-level files first, then each subfolder recursively, so nothing directly
            // under the selected path remains.
            try
            {
                //clean selected destination folder
                foreach (string fileName in Directory.GetFiles(fbd.SelectedPath))
                {
                    File.Delete(fileName);
                }

                foreach (string dirName in Directory.GetDirectories(fbd.SelectedPath))
                {
                    Directory.Delete(dirName, true);
                }
            }
            catch (Exception e)
            {
                // Shows the exception message. Entries deleted before the failure stay deleted, so
                // the folder may be partly emptied.
                BoardUtilities.BoardMessageBox.Show(string.Format(BoardUtilities.Globalization.Localize.Me("(debug) Cannot remove contents of the chosen directory ({0})."), e.Message), false);
                return null;
            }

            return fbd.SelectedPath;
        }

        /// <summary>
        /// Return a valid folder name
        /// </summary>
        /// <returns></returns>
        public static string GetPlayingFolder()
        {
            System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();

            fbd.Description = "(debug) Please select the folder that contains the session.";
            // No new-folder button is offered here, because this path reads an existing session.
            fbd.ShowNewFolderButton = false;
            fbd.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            if (fbd.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return null;

            return fbd.SelectedPath;
        }
    }
}
