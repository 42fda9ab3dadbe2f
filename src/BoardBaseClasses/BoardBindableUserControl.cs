using System.ComponentModel;
using System.Windows.Controls;

namespace BoardBaseClasses
{
    /// <summary>
    /// A user control whose properties can be bound: it tells its bindings when they change.
    /// </summary>
    public class BoardBindableUserControl : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
