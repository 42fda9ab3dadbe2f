using System;
using System.Collections.Generic;
using BoardSharedStructures;
using BoardUtilities;

namespace BoardClientLibrary
{
    public class GotoScreenParameter
    {
        #region Fields

        private Guid _screen;
        private bool _propagateSelect;
        private bool _propagatePagers;
        private bool _disableRefreshOnOpen;
        private GenericSerializableHashtable<String, List<UserSelection>> _selections;
        private GenericSerializableHashtable<String, List<UserSelection>> _pagers;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Gets or sets the screen GUID
        /// </summary>
        public Guid Screen
        {
            get { return _screen; }
            set { _screen = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to disable the refresh on open.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if disable refresh on open; otherwise, <c>false</c>.
        /// </value>
        public bool DisableRefreshOnOpen
        {
            get { return _disableRefreshOnOpen; }
            set { _disableRefreshOnOpen = value; }
        }

        /// <summary>
        /// Propagate the selections
        /// </summary>
        public bool PropagateSelect
        {
            get { return _propagateSelect; }
            set { _propagateSelect = value; }
        }

        /// <summary>
        /// Propagate the pagers
        /// </summary>
        public bool PropagatePagers
        {
            get { return _propagatePagers; }
            set { _propagatePagers = value; }
        }


        /// <summary>
        /// Contians the menu and actual coordinates on screen
        /// Each Element of the GSH is a cursor: 
        ///                                      MenuName | UserSelection<List>
        /// </summary>
        public GenericSerializableHashtable<String, List<UserSelection>> Selections
        {
            get { return _selections; }
            set { _selections = value; }
        }

        /// <summary>
        /// Contians the menu and actual coordinates on screen
        /// Each Element of the GSH is a cursor: 
        ///                                      MenuName | UserSelection<List>
        /// </summary>
        public GenericSerializableHashtable<String, List<UserSelection>> Pagers
        {
            get { return _pagers; }
            set { _pagers = value; }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the GotoScreenParameter class.
        /// </summary>
        public GotoScreenParameter()
        {
        }

        #endregion Constructors

    }

}
