/*
 * Edits the list of databases to preload for a ServerSettings object. The constructor works on a
 * clone of settings.DBToPreload, so adding and removing do not touch the settings. Only the OK
 * handler copies the edited list back. Because List<String> raises no change events, each edit
 * notifies CurrentDB and refreshes DBListView by hand.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using BoardBaseClasses;
using BoardSharedStructures;
using BoardUtilities;

using ActiproSoftware.Windows.Controls.Ribbon.Controls;

namespace BoardUILibrary
{
    /// <summary>
    /// Interaction logic
    /// </summary>
    public partial class PreloadedDB : BoardBindableUserControl
    {
        #region Fields

        readonly ServerSettings _mServerSettings;
        List<String> _mCurrentDB;

        #endregion
        
        #region Properties

        /// <summary>
        /// The OK button object
        /// </summary>
        public System.Windows.Controls.Button OKButton { get { return ButtonOk; } }
        
        /// <summary>
        /// The Cancel button object
        /// </summary>
        public System.Windows.Controls.Button CancelButton { get { return ButtonCancel; } }  
        
        /// <summary>
        /// The database list
        /// </summary>
        public List<String> CurrentDB { get { return _mCurrentDB; } }  

        #endregion

        #region Constructor(s)

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="settings">Représente les paramètres du serveur</param>
        public PreloadedDB(ServerSettings settings)
        {
            _mServerSettings = settings;
            // Cloned before InitializeComponent so bindings set up during initialization find the
            // working list.
            _mCurrentDB = BoardUtilities.Cloner.Clone(settings.DBToPreload);

            InitializeComponent();
        }

        #endregion
        
        #region Methods(3)

        #region Events

        private void RemoveDB(object sender, ExecuteRoutedEventArgs args)
        {
            // The database name comes from the clicked element's Tag; a null or non-string Tag
            // does nothing.
            String dbToRemove = ((FrameworkElement)sender).Tag as String;
            if (dbToRemove != null)
            {
                // List.Remove drops only the first match, so one duplicate entry survives a single
                // removal.
                _mCurrentDB.Remove(dbToRemove);
                NotifyPropertyChanged("CurrentDB");
                DBListView.Items.Refresh();
            }
        }

        private void ButtonAddDB(object sender, RoutedEventArgs args)
        {
            // Only empty text is rejected; whitespace and names already in the list are added as
            // typed.
            if (!string.IsNullOrEmpty(dbTextbox.Text))
            {
                _mCurrentDB.Add(dbTextbox.Text);
                NotifyPropertyChanged("CurrentDB");
                DBListView.Items.Refresh();
                dbTextbox.Text = null;
            }
        }

        private void ButtonOk_Click(object sender, RoutedEventArgs args)
        {
            // Hands over the working list itself rather than a copy, so later edits here would
            // reach the settings too.
            _mServerSettings.DBToPreload = _mCurrentDB;
        }

        #endregion
        
        #endregion

    }
}
