/*
 * Keeps a back/forward history of selections, each entry a list of UserSelection, with
 * _currentIndex pointing at the active entry. AddSelection drops any entries ahead of the current
 * one before appending. MoveBack and MoveForward shift the index, and the CanMove properties tell
 * callers when that is allowed. The same list is also exposed as a jagged array through
 * SelectionsSerialize.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using BoardBaseClasses;
using BoardSharedStructures;
using System.Runtime.Serialization;

namespace BoardClientLibrary
{
    /// <summary>
    /// Encapsulate the HistoryFields in an object to serialize the Properties. Serializing the old selection
    /// made trouble while deserializing.
    /// </summary>
    [Serializable]
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    public class SelectionHistory : BoardBindableClass
    {
        #region Private Fields

        private List<List<UserSelection>> _selections;
        /// <summary>
        /// This is 0 after construction but -1 after Clear; either way CurrentSelection stays null
        /// until a selection is added.
        /// </summary>
        private int _currentIndex;

        #endregion

        #region Properties

        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public int CurrentIndex
        {
            get { return _currentIndex; }
            // No range check is made; an out-of-range index only makes CurrentSelection return
            // null.
            set { _currentIndex = value; NotifyPropertyChanged("CurrentIndex"); }
        }

        [DataMember]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<List<UserSelection>> Selections
        {
            get
            {
                // The list is created on first read, so callers never see null here, even after
                // Clear has set the field to null.
                if (_selections == null)
                {
                    _selections = new List<List<UserSelection>>();
                }
                return _selections;
            }
            set
            {
                _selections = value;
            }
        }

        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public UserSelection[][] SelectionsSerialize
        {
            get
            {
                // Null and empty both come out as null. The setter turns null or empty back into a
                // null field, which the Selections getter later replaces with an empty list.
                if (_selections == null || _selections.Count==0)
                    return null;

                var array = new UserSelection[_selections.Count][];
                for (var idx = 0; idx < _selections.Count; idx++)
                {
                    array[idx] = _selections[idx].ToArray();
                }

                return array;
            }
            set
            {
                if (value == null || value.Length == 0)
                    _selections = null;
                else
                {
                    _selections = new List<List<UserSelection>>(value.Length);
                    for (var idx = 0; idx < value.Length; idx++)
                    {
                        _selections.Add(new List<UserSelection>(value[idx]));
                    }
                }
                NotifyPropertyChanged("SelectionsSerialize");
                NotifyPropertyChanged("Selections");
            }
        }

        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<UserSelection> CurrentSelection
        {
            get
            {   
                if (_currentIndex < 0 || _currentIndex >= Selections.Count)
                    return null;

                return Selections[_currentIndex];
            }
            set
            {
                // Writes outside the valid range are ignored, yet the change notification is still
                // raised.
                if (_currentIndex >= 0 && _currentIndex < Selections.Count)
                    Selections[_currentIndex] = value;

                NotifyPropertyChanged("CurrentSelection");
            }
        }

        public bool CanMoveBack
        {
            get { return _currentIndex > 0;}
        }

        public bool CanMoveForward
        {
            // Reads the field instead of Selections so the check does not create the list.
            get { return _currentIndex >= 0 && _selections!=null && _currentIndex < _selections.Count - 1; }
        }

        #endregion

        #region Constructor

        public SelectionHistory()
        {
        }

        #endregion

        #region Public Methods

        public void Clear()
        {
            _selections = null;
            _currentIndex = -1;
            NotifyPropertyChanged("CanMoveBack");
            NotifyPropertyChanged("CanMoveForward");
        }

        /// <summary>
        /// Entries past the current index are discarded first. With three entries and index 0,
        /// entries 2 and 1 are removed, the new one is appended and the index becomes 1. After
        /// Clear the index is -1, nothing is removed and the new entry gets index 0.
        /// </summary>
        public void AddSelection(List<UserSelection> selection)
        {
            //if the user selects some docs that's going to override the stuff in the future
            while (Selections.Count - 1 > _currentIndex)
            {
                Selections.RemoveAt(Selections.Count - 1);
            }

            Selections.Add(selection);
            _currentIndex = Selections.Count - 1;
            NotifyPropertyChanged("CanMoveBack");
            NotifyPropertyChanged("CanMoveForward");
        }

        /// <summary>
        /// There is no bounds check here, so callers should consult CanMoveBack or CanMoveForward
        /// first. This method and MoveForward notify only those two properties, not CurrentIndex or
        /// CurrentSelection.
        /// </summary>
        public void MoveBack()
        {
            _currentIndex--;
            NotifyPropertyChanged("CanMoveBack");
            NotifyPropertyChanged("CanMoveForward");
        }

        public void MoveForward()
        {
            _currentIndex++;
            NotifyPropertyChanged("CanMoveBack");
            NotifyPropertyChanged("CanMoveForward");
        }

        #endregion
    }
}
