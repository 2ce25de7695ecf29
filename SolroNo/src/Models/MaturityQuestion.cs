/*
 * Adds an integer answer and a selection flag to the shared maturity-question data. Both setters
 * raise PropertyChanged only on a real change, which lets each question notify its own bindings
 * inside a MaturityArea's list.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using SolroNo.Core.DTO;

namespace SolroNo.Models
{
    public class MaturityQuestion : MaturityQuestionDTO, INotifyPropertyChanged
    {
        #region Property Changed Interfaces

        private int _answer;

        public int Answer
        {
            get => _answer;
            set
            {
                // Answer defaults to 0, so setting 0 on a fresh question stores nothing new and
                // raises no event.
                if (_answer == value)
                    return;
                _answer = value;
                OnPropertyChanged();
            }
        }


        private bool _isSelected;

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
