/*
 * Extends the shared dilemma-subject data with two bindable values, a completion flag and a
 * Xamarin.Forms colour. Each setter stores the value and announces the property by name only when
 * it differs from the stored one. Both helper overloads end in the same PropertyChanged
 * invocation.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using SolroNo.Core.DTO;
using Xamarin.Forms;

namespace SolroNo.Models
{
    public class DilemmaSubject : DilemmaSubjectDTO, INotifyPropertyChanged
    {
        #region Property Changed Interfaces

        private bool _isCompleted;

        public bool IsCompleted
        {
            get => _isCompleted;
            set
            {
                if (_isCompleted == value)
                    return;
                _isCompleted = value;
                OnPropertyChanged();
            }
        }

        private Color _color;

        public Color Color
        {
            get => _color;
            set
            {
                // Color is a struct, so == compares its component values; assigning an equal
                // colour built separately raises no event.
                if (_color == value)
                    return;
                _color = value;
                OnPropertyChanged();
            }
        }

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            PropertyChanged?.Invoke(this, eventArgs);
        }

        /// <summary>
        /// CallerMemberName supplies the calling setter's name, so IsCompleted and Color report
        /// themselves without passing a string.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        #endregion

    }
}
