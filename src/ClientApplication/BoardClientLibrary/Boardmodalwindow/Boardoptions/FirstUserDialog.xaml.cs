/*
 * Collects a password and a license mode for a first user. The OK handler checks that both
 * password boxes match, that the password is not blank and that it passes
 * SecurityServiceUtils.CheckPasswordComplexity. Only then does it pick LicenseMode from the assign
 * control and set DialogResult to true. Any failed check shows a message, marks the click handled
 * and returns, leaving DialogResult as it was. The hosting code reaches the buttons through
 * ButtonOk and ButtonCancel.
 */
using System.Windows;

using BoardBaseClasses;
using BoardSharedStructures;
using BoardSharedStructures.Security;
using BoardUtilities;

namespace BoardUILibrary
{
    /// <summary>
    ///     FirstUserDialog.xaml 
    /// </summary>
    public partial class FirstUserDialog : BoardBindableUserControl
    {
        # region Fields (3) 

        /// <summary>
        /// Backing field for DialogResult; its setter is private, so only ButtonOk_Click changes
        /// it, and only to true.
        /// </summary>
        private bool _dialogResult;
        private string _password;
        private LicenseMode _licenseMode;
        
        # endregion Fields 

        #region AccesseursProperties

        /// <summary>
        /// Accesseur sur le boutton ok
        /// </summary>
        public System.Windows.Controls.Button ButtonOk
        {
            get { return Button_Ok; }
        }

        /// <summary>
        /// Accesseur sur le boutton cancel
        /// </summary>
        public System.Windows.Controls.Button ButtonCancel
        {
            get { return Button_Cancel; }
        }

        /// <summary>
        /// Resultat du dialogue
        /// </summary>
        public bool DialogResult
        {
            get { return _dialogResult; }
            private set 
            {
                _dialogResult = value;
                NotifyPropertyChanged("DialogResult");
            }
        }
        
        /// <summary>
        /// Valeur du password saisit par l'utilisateur
        /// </summary>
        public string Password
        {
            get { return this._password; }
            set 
            {
                this._password = value;
                NotifyPropertyChanged("Password");
            }
        }

        /// <summary>
        /// License Mode Selected
        /// </summary>
        public LicenseMode LicenseMode 
        {
            get { return this._licenseMode; }
            set
            {
                _licenseMode = value;
                NotifyPropertyChanged("LicenseMode");
            }
        }

	    #endregion AccesseursProperties

        #region Constructeur

        /// <summary>
        /// Constructeur
        /// </summary>
        public FirstUserDialog()
        {
            this.InitializeComponent();
        }

        #endregion Constructeur

        #region Events

        /// <summary>
        /// Click sur le bouton ok
        /// </summary>
        /// <param name="sender">Bouton ok</param>
        /// <param name="e">Arguments routés</param>
        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            // Mismatch is checked first, so a mismatched pair returns before Password is assigned.
            if (pwdBox.Password != pwdBox2.Password)
            {
                BoardMessageBox.Show("Password does not match the confirm password.", "Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                e.Handled = true;
                return;
            }

            // Default text; CheckPasswordComplexity can replace it through the ref argument with
            // its own reason.
            string errorMessage = "Please enter a valid password";
            // Password is stored before validation, so a rejected value stays in the property
            // after the error.
            this.Password = this.pwdBox.Password;
            // Short-circuiting means a whitespace-only password such as "   " fails on the Trim
            // test and never reaches the complexity check.
            if (string.IsNullOrEmpty(this.Password) || string.IsNullOrEmpty(this.Password.Trim()) || !SecurityServiceUtils.CheckPasswordComplexity(this.Password, ref errorMessage))
            {
                BoardMessageBox.Show(errorMessage);
                e.Handled = true;
                return;
            }

            // An unset (null) IsChecked gives GetValueOrDefault false, so an indeterminate state
            // falls back to Trial.
            this.LicenseMode = this.assign.IsChecked.GetValueOrDefault() && this.assign.IsChecked.HasValue ? LicenseMode.Assign : LicenseMode.Trial;
            // Raised last, so anything reacting to DialogResult already sees the final LicenseMode
            // and Password.
            this.DialogResult = true;
        }

        #endregion Events
    }
}
