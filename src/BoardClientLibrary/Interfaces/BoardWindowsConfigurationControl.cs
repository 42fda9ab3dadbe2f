using System.Windows.Controls;

namespace BoardClientLibrary
{
    /// <summary>
    /// A page of a configuration dialog that checks its fields before the dialog closes.
    /// </summary>
    public class BoardWindowsConfigurationControl : UserControl, IConfigurationControl
    {
        /// <summary>
        /// The error of the fields; empty when they are right.
        /// </summary>
        public virtual string CheckFields()
        {
            return string.Empty;
        }
    }
}
