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
        [NonSerialized]
        private List<Screen> _openedScreens;

        public string Name { get; set; }

        /// <summary>
        /// The names of the screens by their Guid.
        /// </summary>
        public GenericSerializableHashtable<Guid, string> ScreenList
        {
            get { return _screenList ?? (_screenList = new GenericSerializableHashtable<Guid, string>()); }
            set { _screenList = value; }
        }

        /// <summary>
        /// The screens open in the client.
        /// </summary>
        public List<Screen> OpenedScreens
        {
            get { return _openedScreens ?? (_openedScreens = new List<Screen>()); }
        }

        /// <summary>
        /// Opens a screen: it joins the open screens and the capsule's list of screens.
        /// </summary>
        public void AddScreenToOpenedScreens(Screen screen)
        {
            OpenedScreens.Add(screen);
            ScreenList[screen.Guid] = screen.ScreenName;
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
    }
}
