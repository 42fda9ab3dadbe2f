using System;
using System.Collections.Generic;
using BoardUtilities;
using Procedures;

namespace BoardSharedStructures
{
    /// <summary>
    /// A capsule: its screens and procedures.
    /// </summary>
    [Serializable]
    public class Capsule
    {
        private GenericSerializableHashtable<Guid, string> _screenList;
        private List<CoreProcedure> _proceduresList;

        public string Name { get; set; }

        /// <summary>
        /// The names of the screens by their Guid.
        /// </summary>
        public GenericSerializableHashtable<Guid, string> ScreenList
        {
            get { return _screenList ?? (_screenList = new GenericSerializableHashtable<Guid, string>()); }
            set { _screenList = value; }
        }

        public List<CoreProcedure> ProceduresList
        {
            get { return _proceduresList ?? (_proceduresList = new List<CoreProcedure>()); }
            set { _proceduresList = value; }
        }

        /// <summary>
        /// The token of the password that protects data entry; empty when there is none.
        /// </summary>
        public string EditingSecurityToken { get; set; }

        private GenericSerializableHashtable<Guid, string> _screenTemplateList;
        private GenericSerializableHashtable<Guid, Guid> _templatesMapping;
        private Dictionary<Guid, MediaMetaData> _mediaMetaData;
        private Dictionary<Guid, PrintTemplateData> _printTemplateList;
        private ScreenMenuNode _siteMapDefinition;
        private ScreenMenuNode _slidingMenuStructure;
        private ScreenTilesConfiguration _screenTilesConfiguration;
        [NonSerialized]
        private Dictionary<Guid, Screen> _screens;
        [NonSerialized]
        private Dictionary<Guid, Screen> _templates;
        [NonSerialized]
        private Dictionary<Guid, Screen> _notYetSavedScreens;
        [NonSerialized]
        private string _path;
        [NonSerialized]
        private LocationEnum _location;

        /// <summary>
        /// Where the capsule was opened from: a local file, or a path on the server.
        /// </summary>
        public string Path
        {
            get { return _path; }
            set { _path = value; }
        }

        public LocationEnum Location
        {
            get { return _location; }
            set { _location = value; }
        }

        /// <summary>
        /// How many times the capsule has been saved.
        /// </summary>
        public int Version { get; set; }

        /// <summary>
        /// The version of Board that last saved the capsule.
        /// </summary>
        public Version SystemVersion { get; set; }

        public Guid HomeScreen { get; set; }
        public bool IsMobile { get; set; }

        /// <summary>
        /// True when a local save replaces the capsule file instead of updating it.
        /// </summary>
        public bool Overwrite { get; set; }

        /// <summary>
        /// The names of the screen templates (masks) by their Guid.
        /// </summary>
        public GenericSerializableHashtable<Guid, string> ScreenTemplateList
        {
            get { return _screenTemplateList ?? (_screenTemplateList = new GenericSerializableHashtable<Guid, string>()); }
            set { _screenTemplateList = value; }
        }

        /// <summary>
        /// The template of each screen that has one.
        /// </summary>
        public GenericSerializableHashtable<Guid, Guid> TemplatesMapping
        {
            get { return _templatesMapping ?? (_templatesMapping = new GenericSerializableHashtable<Guid, Guid>()); }
            set { _templatesMapping = value; }
        }

        /// <summary>
        /// The open screens by their Guid.
        /// </summary>
        public IDictionary<Guid, Screen> Screens
        {
            get { return _screens ?? (_screens = new Dictionary<Guid, Screen>()); }
        }

        /// <summary>
        /// The open screen templates by their Guid.
        /// </summary>
        public IDictionary<Guid, Screen> Templates
        {
            get { return _templates ?? (_templates = new Dictionary<Guid, Screen>()); }
        }

        /// <summary>
        /// The screens added to the capsule and not yet written to it.
        /// </summary>
        public IDictionary<Guid, Screen> NotYetSavedScreens
        {
            get { return _notYetSavedScreens ?? (_notYetSavedScreens = new Dictionary<Guid, Screen>()); }
        }

        /// <summary>
        /// The images of the capsule by their Guid.
        /// </summary>
        public Dictionary<Guid, MediaMetaData> MediaMetaData
        {
            get { return _mediaMetaData ?? (_mediaMetaData = new Dictionary<Guid, MediaMetaData>()); }
            set { _mediaMetaData = value; }
        }

        /// <summary>
        /// The print header and footer templates by their Guid.
        /// </summary>
        public Dictionary<Guid, PrintTemplateData> PrintTemplateList
        {
            get { return _printTemplateList ?? (_printTemplateList = new Dictionary<Guid, PrintTemplateData>()); }
            set { _printTemplateList = value; }
        }

        public Guid SelectedPrintTemplate { get; set; }

        /// <summary>
        /// The site map of the capsule's screens.
        /// </summary>
        public ScreenMenuNode SiteMapDefinition
        {
            get { return (_siteMapDefinition ?? (_siteMapDefinition = new ScreenMenuNode())).WithNames(ScreenList); }
            set { _siteMapDefinition = value; }
        }

        /// <summary>
        /// The sliding menu of the capsule's screens.
        /// </summary>
        public ScreenMenuNode SlidingMenuStructure
        {
            get { return (_slidingMenuStructure ?? (_slidingMenuStructure = new ScreenMenuNode())).WithNames(ScreenList); }
            set { _slidingMenuStructure = value; }
        }

        /// <summary>
        /// The tiles that stand for the screens in the mobile client.
        /// </summary>
        public ScreenTilesConfiguration ScreenTilesConfiguration
        {
            get { return _screenTilesConfiguration ?? (_screenTilesConfiguration = new ScreenTilesConfiguration()); }
            set { _screenTilesConfiguration = value; }
        }

        public void AddScreenToOpenedScreens(Screen screen)
        {
            Screens[screen.Guid] = screen;
        }

        public void AddScreenToOpenedTemplates(Screen screen)
        {
            Templates[screen.Guid] = screen;
        }

        public void RemoveScreenFromOpenedScreens(Screen screen)
        {
            RemoveScreenFromOpenedScreens(screen.Guid);
        }

        public void RemoveScreenFromOpenedScreens(Guid screenGuid)
        {
            Screens.Remove(screenGuid);
        }

        public void RemoveTemplateFromOpenedTemplates(Screen screen)
        {
            RemoveTemplateFromOpenedTemplates(screen.Guid);
        }

        public void RemoveTemplateFromOpenedTemplates(Guid screenGuid)
        {
            Templates.Remove(screenGuid);
        }
    }

    /// <summary>
    /// The capsule of the blackboard: notes kept apart from the capsules the user opens.
    /// </summary>
    [Serializable]
    public class BlackBoardCapsule : Capsule
    {
    }
}
