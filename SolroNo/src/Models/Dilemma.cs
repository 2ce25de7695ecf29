/*
 * Adds a checked flag to the shared dilemma data and raises PropertyChanged only when that flag
 * really changes, so bound views can follow selection without redundant updates.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using SolroNo.Core.DTO;

namespace SolroNo.Models
{
    public class Dilemma : DilemmaDTO, INotifyPropertyChanged
    {
        #region Property Changed Interfaces

        private bool _isChecked;

        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                // Returning early on an equal value means repeated assignments raise nothing; a
                // new instance starts unchecked because the bool field defaults to false.
                if (_isChecked == value)
                    return;
                _isChecked = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The attribute targets the event's compiler-generated backing field, so subscribed
        /// handlers are left out of binary serialization.
        /// </summary>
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
