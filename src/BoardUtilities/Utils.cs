using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using BoardBaseClasses;
using BoardSharedStructures;
using Microsoft.Win32;

namespace BoardUtilities
{
    public static class Utils
    {
        /// <summary>
        /// A file path with its environment variables (%TEMP%, ...) expanded.
        /// </summary>
        public static string ParseFilePath(string path, Procedures.ProcedureContext context = null)
        {
            return System.Environment.ExpandEnvironmentVariables(path);
        }

        /// <summary>
        /// The settings of the control that shows a layout.
        /// </summary>
        public static object GetConfigurationPropertiesFromLayout(Layout layout)
        {
            return layout.ConfigurationProperties;
        }

        /// <summary>
        /// A copy of what the clipboard holds, in each of its formats.
        /// </summary>
        public static object SaveClipboardContent()
        {
            var data = Clipboard.GetDataObject();
            if (data == null)
            {
                return null;
            }

            var copy = new DataObject();
            // GetFormats(false) lists only formats stored as such, not ones converted on request;
            // a format that is listed but not present is skipped.
            foreach (var format in data.GetFormats(false).Where(f => data.GetDataPresent(f, false)))
            {
                copy.SetData(format, data.GetData(format, false));
            }
            return copy;
        }

        /// <summary>
        /// Puts back in the clipboard what SaveClipboardContent copied.
        /// </summary>
        public static void RestoreClipboardContent(object content)
        {
            if (content != null)
            {
                // copy = true keeps the data after this application exits. When
                // SaveClipboardContent found nothing, the clipboard is left as it is now.
                Clipboard.SetDataObject(content, true);
            }
        }

        /// <summary>
        /// True when the user saved the data-entry password of the capsule: the user's registry keeps its token under the capsule's name.
        /// </summary>
        public static bool IsPasswordSaved(Capsule capsule)
        {
            using (var key = Registry.CurrentUser.OpenSubKey(@"Software\Board\SavedPasswords"))
            {
                // When the key is missing, the password counts as not saved.
                return key != null && Equals(key.GetValue(capsule.Name), capsule.EditingSecurityToken);
            }
        }

        /// <summary>
        /// The Grid at the root of the main window, on which the emulated modal dialogs appear; null when the main window's content is not a Grid.
        /// </summary>
        public static Grid GetMainGrid()
        {
            Window mainWindow = BoardContext.Current.MainWindow;
            // Also null before the main window exists.
            return mainWindow == null ? null : mainWindow.Content as Grid;
        }

        /// <summary>
        /// Drops from a screen just read the selections and pagers of databases that are left with none.
        /// </summary>
        public static void CleanScreen(Screen screen)
        {
            foreach (var filters in new[] { screen.Filters.Selections, screen.Filters.Pages })
            {
                // The keys are copied first, because removing from the collection while
                // enumerating its keys would throw.
                foreach (string dbName in filters.Keys.Cast<string>().ToList())
                {
                    var selections = filters[dbName];
                    if (selections == null || selections.Count == 0)
                    {
                        filters.Remove(dbName);
                    }
                }
            }
        }

        /// <summary>
        /// The version of this Board client library.
        /// </summary>
        public static Version GetSystemVersion()
        {
            // This is the assembly version of the library that holds Utils, not of the calling
            // application.
            return typeof(Utils).Assembly.GetName().Version;
        }

        /// <summary>
        /// Lays out the screen's controls so that each can be drawn as a picture at its size.
        /// </summary>
        public static void InitializeScreenForImageGeneration(Screen screen)
        {
            UIElement designer = screen.PageDesigner as UIElement;
            if (designer != null)
            {
                designer.UpdateLayout();
            }
        }

        /// <summary>
        /// The margins of a report page when the screen sets none.
        /// </summary>
        public static Thickness DefaultPrintMarginsPortrait
        {
            // Left 60, top 20, right 20, bottom 50, in device-independent units of 1/96 inch; 60
            // is 0.625 inch.
            get { return new Thickness(60, 20, 20, 50); }
        }

        /// <summary>
        /// The layouts of some controls of the current screen, in the order of their Guids.
        /// </summary>
        public static List<Layout> GenerateLayoutCollectionBasedOnScreen(List<Guid> controlIds)
        {
            return ControlsWithLayout(controlIds).Select(c => c.Layout).ToList();
        }

        /// <summary>
        /// The last results of the layouts of some controls of the current screen, in the order of their Guids.
        /// </summary>
        public static List<LayoutResponse> GenerateLayoutResponsesCollectionBasedOnScreen(List<Guid> controlIds)
        {
            return ControlsWithLayout(controlIds).Select(c => c.Result).ToList();
        }

        private static IEnumerable<BoardClientLibrary.IBoardToolboxControlWithLayout> ControlsWithLayout(List<Guid> controlIds)
        {
            // Screen objects are listed once; each id then scans this list.
            var controls = BoardContext.Current.CurrentScreen.ScreenObjects.OfType<BoardClientLibrary.IBoardToolboxControlWithLayout>().ToList();
            // The output follows controlIds: an id with no control is skipped and a repeated id
            // repeats its control, so the lengths may differ.
            return controlIds.SelectMany(id => controls.Where(c => c.ID == id));
        }
    }
}
