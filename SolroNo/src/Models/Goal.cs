/*
 * Extends the shared goal data with bindable display state: an image name, a selection flag
 * defaulting to true, two integer positions, and lists of nested target and fact records. Setters
 * raise PropertyChanged only when the new value differs from the stored one. For the lists, that
 * means a different list instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using SolroNo.Core.DTO;

namespace SolroNo.Models
{
    public class Goal : GoalsDTO, INotifyPropertyChanged
    {
        #region Helpers

        #region Objects
        /// <summary>
        /// Target is a plain class without change notification. Editing a target's properties after
        /// the list is assigned does not notify anything bound to TargetList.
        /// </summary>
        public class Target
        {
            public string Section { get; set; }
            public string Description { get; set; }
            public bool IsTitleType { get; set; }
            public bool IsItalicized { get; set; }
        }

        /// <summary>
        /// Fact, like Target, raises no events of its own; only replacing FactList as a whole is
        /// announced.
        /// </summary>
        public class Fact
        {
            public bool IsTitleType { get; set; }
            public string Content { get; set; }
        }
        #endregion

        #endregion

        #region Property Changed Interfaces

        private string _localImageName;

        public string LocalImageName
        {
            get => _localImageName;
            set
            {
                if (_localImageName == value)
                    return;
                _localImageName = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The field starts true, so every new goal reads as selected until IsSelected is set to
        /// false.
        /// </summary>
        private bool _isSelected = true;

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (_isSelected == value)
                    return;
                _isSelected = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Column and Row are plain ints defaulting to 0, so assigning 0 to a fresh instance raises
        /// no event.
        /// </summary>
        private int _column;

        public int Column
        {
            get => _column;
            set
            {
                if (_column == value)
                    return;
                _column = value;
                OnPropertyChanged();
            }
        }

        private int _row;

        public int Row
        {
            get => _row;
            set
            {
                if (_row == value)
                    return;
                _row = value;
                OnPropertyChanged();
            }
        }

        private List<Target> _targetList;

        public List<Target> TargetList
        {
            get => _targetList;
            set
            {
                // List equality is by reference. Assigning the same list again is ignored, and
                // calling Add or Remove on it raises nothing either.
                if (Equals(TargetList, value))
                    return;
                _targetList = value;
                OnPropertyChanged();
            }
        }

        private List<Fact> _factList;

        public List<Fact> FactList
        {
            get => _factList;
            set
            {
                if (Equals(FactList, value))
                    return;
                _factList = value;
                OnPropertyChanged();
            }
        }

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            PropertyChanged?.Invoke(this, eventArgs);
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
