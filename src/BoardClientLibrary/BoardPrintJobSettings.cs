using BoardSharedStructures;

namespace BoardClientLibrary
{
    /// <summary>
    /// The choices of a print job: the printer, the orientation and whether the screen is stretched to the page.
    /// </summary>
    public class BoardPrintJobSettings
    {
        /// <summary>
        /// The printer's name; empty for the default printer.
        /// </summary>
        public string PrinterName { get; set; }

        /// <summary>
        /// Landscape (true) or portrait (false); null to follow the screen.
        /// </summary>
        public bool? Landscape { get; set; }

        /// <summary>
        /// True to fit the screen to the page.
        /// </summary>
        public bool Stretch { get; set; }

        /// <summary>
        /// True when the job is printed landscape: as the settings say, otherwise as the screen says.
        /// </summary>
        public static bool IsLandscapeOriented(Screen screen, BoardPrintJobSettings settings)
        {
            if (settings != null && settings.Landscape.HasValue)
            {
                return settings.Landscape.Value;
            }
            return screen != null && screen.IsLandscapeDocument;
        }
    }
}
