using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using BoardUtilities;
using Procedures;

namespace BoardSharedStructures
{
    /// <summary>
    /// A screen of a capsule: its controls (on the page designer), its database and its selections. It is saved as XAML;
    /// what it holds only while open is left out.
    /// </summary>
    [Serializable]
    public class Screen
    {
        private object _pageDesigner;
        private ClientFilters _filters;
        private readonly List<Guid> _controlsDoingDataEntry = new List<Guid>();
        private List<Guid> _printList;
        private object _printingMargin;

        public Guid Guid { get; set; }
        public string ScreenName { get; set; }

        /// <summary>
        /// The master control of the screen; Guid.Empty when it has none.
        /// </summary>
        public Guid MasterGuid { get; set; }
        public string DefaultDatabase { get; set; }

        /// <summary>
        /// True when all the controls of the screen use its default database.
        /// </summary>
        public bool IsSynchronized { get; set; }

        /// <summary>
        /// The WPF surface that holds the controls (kept as object so that the screen loads without WPF).
        /// </summary>
        public IBoardPageDesigner PageDesigner
        {
            get { return (IBoardPageDesigner)_pageDesigner; }
            set { _pageDesigner = value; }
        }

        /// <summary>
        /// The controls of the screen, at any depth.
        /// </summary>
        public IEnumerable<object> ScreenObjects
        {
            get { return PageDesigner == null ? new object[0] : PageDesigner.AllChildren; }
        }

        public ClientFilters Filters
        {
            get { return _filters ?? (_filters = new ClientFilters()); }
            set { _filters = value; }
        }

        /// <summary>
        /// The pagers of the screen, per database.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public GenericSerializableHashtable<string, List<UserSelection>> Pages
        {
            get { return Filters.Pages; }
        }

        /// <summary>
        /// The filters as the server last resolved them.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ServerFilters ServerFilters { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public MasterSelection CurrentMasterSelection { get; set; }

        /// <summary>
        /// The resolution the screen was designed for (or, once scaled, is shown at).
        /// </summary>
        public Size ScreenResolution { get; set; }

        public bool HasPendingDataEntry
        {
            get { return _controlsDoingDataEntry.Count > 0; }
        }

        /// <summary>
        /// The controls with data entered and not yet saved.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<Guid> ControlsDoingDataEntry
        {
            get { return _controlsDoingDataEntry; }
        }

        public bool IsControlDoingDataEntry(Guid controlId)
        {
            return _controlsDoingDataEntry.Contains(controlId);
        }

        public ScreenType ScreenType { get; set; }

        /// <summary>
        /// The template (mask) the screen is drawn on; Guid.Empty when it has none.
        /// </summary>
        public Guid ScreenTemplate { get; set; }

        /// <summary>
        /// The procedure run when the screen opens.
        /// </summary>
        public CoreProcedure OnOpenProcedure { get; set; }

        /// <summary>
        /// The selections the screen had when it was opened.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ClientFilters OriginalSelection { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsExecutingLayouts { get; set; }

        /// <summary>
        /// When the screen was read from the capsule (checked against newer versions saved by others).
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateTime DeserializedDateTime { get; set; }

        public AdjustRatioStrategy AspectRatioStrategy { get; set; }

        /// <summary>
        /// The scale applied to fit the screen to this display; null when it is shown as designed.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Size? ScreenRatioApplied { get; set; }

        /// <summary>
        /// The pager whose members a print goes through, page by page; Guid.Empty for none.
        /// </summary>
        public Guid SelectedPager { get; set; }

        /// <summary>
        /// The controls that are printed and exported, in their order.
        /// </summary>
        public List<Guid> PrintList
        {
            get { return _printList ?? (_printList = new List<Guid>()); }
            set { _printList = value; }
        }

        public bool PrintCoverPage { get; set; }
        public bool PrintAnnotations { get; set; }
        public bool IsLandscapeDocument { get; set; }

        /// <summary>
        /// True to print the Word document once it is made.
        /// </summary>
        public bool AutoPrintDocFile { get; set; }

        /// <summary>
        /// Where the exports are saved; the PowerPoint template is applied to the new presentations.
        /// </summary>
        public string SaveRTFFilePath { get; set; }
        public string SavePPTFilePath { get; set; }
        public string SaveTemplatePPTFilePath { get; set; }
        public string SaveDOCFilePath { get; set; }
        public string SaveTemplateDOCFilePath { get; set; }
        public string SaveXPSFilePath { get; set; }
        public string SavePDFFilePath { get; set; }

        /// <summary>
        /// The page orientation of the screen's reports; neither set leaves it to the printer.
        /// </summary>
        public bool IsPortraitDocument { get; set; }

        /// <summary>
        /// True to fit wide data views to the width of the page.
        /// </summary>
        public bool FitDataViewToPage { get; set; }

        /// <summary>
        /// The resolution (dots per inch) the controls are drawn at in reports; 0 for the screen's.
        /// </summary>
        public double DPIResolution { get; set; }

        /// <summary>
        /// The margins of the screen's report pages (a Thickness, kept as object so that the screen loads without WPF); null for the default.
        /// </summary>
        public object PrintingMargin
        {
            get { return _printingMargin; }
            set { _printingMargin = value; }
        }

        public Thickness GetScreenPrintingMargin()
        {
            return _printingMargin == null ? Utils.DefaultPrintMarginsPortrait : (Thickness)_printingMargin;
        }

        /// <summary>
        /// For each control of the screen, the elements that hold it, from the innermost out.
        /// </summary>
        public Dictionary<object, List<object>> GenerateContainerStructure()
        {
            var structure = new Dictionary<object, List<object>>();
            foreach (object control in ScreenObjects)
            {
                var holders = new List<object>();
                for (object parent = LogicalParent(control); parent != null && parent != _pageDesigner; parent = LogicalParent(parent))
                {
                    holders.Add(parent);
                }
                structure[control] = holders;
            }
            return structure;
        }

        /// <summary>
        /// Brings a control into view before it is printed: the tab of each container page that holds it is selected.
        /// </summary>
        public void ActivateControl(FrameworkElement control, Dictionary<object, List<object>> structure)
        {
            List<object> holders;
            if (structure.TryGetValue(control, out holders))
            {
                foreach (System.Windows.Controls.TabItem tab in holders.OfType<System.Windows.Controls.TabItem>())
                {
                    tab.IsSelected = true;
                }
            }
        }

        private static object LogicalParent(object element)
        {
            DependencyObject dependencyObject = element as DependencyObject;
            return dependencyObject == null ? null : LogicalTreeHelper.GetParent(dependencyObject);
        }

        /// <summary>
        /// The control of the screen with an ID; null when there is none.
        /// </summary>
        public FrameworkElement GetElementFromID(Guid id)
        {
            foreach (object item in ScreenObjects)
            {
                BoardBaseClasses.BoardBaseControl control = item as BoardBaseClasses.BoardBaseControl;
                if (control != null && control.ID == id)
                {
                    return control;
                }
            }
            return null;
        }
    }
}
