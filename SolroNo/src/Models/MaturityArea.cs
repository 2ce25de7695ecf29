/*
 * Extends the shared maturity-area data with bindable view state: a count, a Xamarin.Forms colour,
 * a chevron flag, a list of MaturityQuestion items and a double score. Each setter ignores an
 * unchanged value and otherwise stores it and raises PropertyChanged with the property's name. The
 * questions list notifies only when it is replaced, and each question raises its own events for
 * answer and selection changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using SolroNo.Core.DTO;
using Xamarin.Forms;

namespace SolroNo.Models
{
    public class MaturityArea : MaturityAreaDTO, INotifyPropertyChanged
    {
        #region Property Changed Interfaces

        private int _count;

        public int Count
        {
            get => _count;
            set
            {
                if (_count == value)
                    return;
                _count = value;
                OnPropertyChanged();
            }
        }

        private Color _color;

        public Color Color
        {
            get => _color;
            set
            {
                // Color is a struct compared by component values, so an equal colour from another
                // source is ignored.
                if (_color == value)
                    return;
                _color = value;
                OnPropertyChanged();
            }
        }

        private bool _hasChevron;

        public bool HasChevron
        {
            get => _hasChevron;
            set
            {
                if (_hasChevron == value)
                    return;
                _hasChevron = value;
                OnPropertyChanged();
            }
        }

        private List<MaturityQuestion> _maturityQuestions;

        public List<MaturityQuestion> MaturityQuestions
        {
            get => _maturityQuestions;
            set
            {
                // Comparing through the getter matches comparing the field; a different list
                // instance is required for the event to fire.
                if (Equals(MaturityQuestions, value))
                    return;
                _maturityQuestions = value;
                OnPropertyChanged();
            }
        }

        private double _score;

        public double Score
        {
            get => _score;
            set
            {
                // Double equality is exact. A score of 2.0 followed by 2.0000001 raises the event,
                // and because NaN never equals itself, assigning NaN raises it every time.
                if (_score == value)
                    return;
                _score = value;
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
