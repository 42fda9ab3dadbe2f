// Stand-in for Actipro's ActiproSoftware.Windows.Controls.Ribbon.Ribbon and RibbonWindow.
using System.Windows;
using System.Windows.Controls;

namespace ActiproSoftware.Windows.Controls.Ribbon
{
    /// <summary>
    /// The ribbon; the library uses it only as the owner type of its commands.
    /// </summary>
    public class Ribbon : Control
    {
    }

    /// <summary>
    /// A window whose title shows the document name followed by the application name.
    /// </summary>
    public class RibbonWindow : Window
    {
        private string applicationName;
        private string documentName;

        /// <summary>
        /// Whether the window draws its frame with glass; this stand-in draws the usual frame.
        /// </summary>
        public bool IsGlassEnabled { get; set; }

        public string ApplicationName
        {
            get { return applicationName; }
            set
            {
                applicationName = value;
                UpdateTitle();
            }
        }

        public string DocumentName
        {
            get { return documentName; }
            set
            {
                documentName = value;
                UpdateTitle();
            }
        }

        // Without a document name the title set on the window stays.
        private void UpdateTitle()
        {
            if (string.IsNullOrEmpty(documentName))
                return;
            Title = string.IsNullOrEmpty(applicationName) ? documentName : documentName + " - " + applicationName;
        }
    }
}
