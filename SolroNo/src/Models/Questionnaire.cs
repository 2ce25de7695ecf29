/*
 * Adds bindable UI state to QuestionnaireDTO. State and MyAnswer raise PropertyChanged only when
 * their value actually changes, so bound views refresh on each real change.
 */
using System;
using System.ComponentModel;
using SolroNo.Core.DTO;
using SolroNo.Enums;

namespace SolroNo.Models
{
    public class Questionnaire : QuestionnaireDTO, INotifyPropertyChanged
    {
        QuestionState _myState;
        public QuestionState State
        {
            get => _myState;
            set
            {
                // Returning early on an equal value avoids change events when a binding writes
                // back the same value.
                if (_myState == value)
                    return;

                _myState = value;
                OnPropertyChanged(nameof(State));
            }
        }

        bool _myAnswer;
        public bool MyAnswer
        {
            get => _myAnswer;
            set
            {
                if (_myAnswer == value)
                    return;

                _myAnswer = value;
                OnPropertyChanged(nameof(MyAnswer));
            }
        }

        /// <summary>
        /// NonSerialized on the event's backing field keeps subscribed handlers out of binary
        /// serialization of the model.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
