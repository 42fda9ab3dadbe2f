/*
 * Gives derived model classes a PropertyChanged event to raise by property name.
 */
using System;
using System.ComponentModel;

namespace BoardBaseClasses
{
    /// <summary>
    /// Base class of the bindable model classes.
    /// </summary>
    [Serializable]
    public class BoardBindableClass : INotifyPropertyChanged
    {
        /// <summary>
        /// NonSerialized keeps the event's subscribers out of serialization, so a deserialized
        /// object starts with no handlers.
        /// </summary>
        [field: NonSerialized]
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
