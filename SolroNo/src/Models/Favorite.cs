/*
 * Holds one bindable favourite entry whose kind is fixed when it is built. Every other value can
 * be changed later. Scalar, string, array and list properties share one pattern: compare with the
 * stored value, store it, then raise PropertyChanged with the property's name. Groups of members
 * for maturity scores and case content sit beside the general fields. The two case-content lists
 * take no part in change notification.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SolroNo.Models
{

    public class Favorite : INotifyPropertyChanged
    {
        #region Property Changed Interfaces

        /// <summary>
        /// Type has a private setter and is assigned only here, so it cannot change after
        /// construction. If the argument equals FavoriteType's default value, the setter returns
        /// early and raises nothing, which changes no behaviour because no handler can be attached
        /// yet.
        /// </summary>
        public Favorite(FavoriteType type)
        {
            Type = type;
        }

        private FavoriteType _type;

        public FavoriteType Type
        {
            get => _type;
            private set
            {
                if (_type == value)
                    return;
                _type = value;
                OnPropertyChanged();
            }
        }

        private long _id;

        public long Id
        {
            get => _id;
            set
            {
                if (_id == value)
                    return;
                _id = value;
                OnPropertyChanged();
            }
        }


        private string _title;

        public string Title
        {
            get => _title;
            set
            {
                if (_title == value)
                    return;
                _title = value;
                OnPropertyChanged();
            }
        }

        private string _tagline;

        public string Tagline
        {
            get => _tagline;
            set
            {
                if (_tagline == value)
                    return;
                _tagline = value;
                OnPropertyChanged();
            }
        }

        private int _goalNumber;

        public int GoalNumber
        {
            get => _goalNumber;
            set
            {
                if (_goalNumber == value)
                    return;
                _goalNumber = value;
                OnPropertyChanged();
            }
        }

        private string _company;

        public string Company
        {
            get => _company;
            set
            {
                if (_company == value)
                    return;
                _company = value;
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

        private string _pdfPath;

        public string PdfPath
        {
            get => _pdfPath;
            set
            {
                if (_pdfPath == value)
                    return;
                _pdfPath = value;
                OnPropertyChanged();
            }
        }

        private string _color;

        public string Color
        {
            get => _color;
            set
            {
                if (_color == value)
                    return;
                _color = value;
                OnPropertyChanged();
            }
        }

        private int[] _goals;

        public int[] Goals
        {
            get => _goals;
            set
            {
                // Equals on arrays compares references. A new array with identical contents still
                // replaces the field and raises the event, while changing an element of the
                // current array raises nothing.
                if (Equals(_goals, value))
                    return;
                _goals = value;
                OnPropertyChanged();
            }
        }


        private bool _isFavorite;

        public bool IsFavorite
        {
            get => _isFavorite;
            set
            {
                if (_isFavorite == value)
                    return;
                _isFavorite = value;
                OnPropertyChanged();
            }
        }

        private int[] _segments;

        public int[] Segments
        {
            get => _segments;
            set
            {
                // As with Goals, only assigning a different array instance is announced; element
                // writes are not.
                if (Equals(_segments, value))
                    return;
                _segments = value;
                OnPropertyChanged();
            }
        }

        private bool _isGoalFlaggedAsHelpful;

        public bool IsGoalFlaggedAsHelpful
        {
            get => _isGoalFlaggedAsHelpful;
            set
            {
                if (_isGoalFlaggedAsHelpful == value)
                    return;
                _isGoalFlaggedAsHelpful = value;
                OnPropertyChanged();
            }
        }

        #region Maturity Model

        private string _url;

        public string Url
        {
            get => _url;
            set
            {
                if (_url == value)
                    return;
                _url = value;
                OnPropertyChanged();
            }
        }

        private bool _isRead;

        public bool IsRead
        {
            get => _isRead;
            set
            {
                if (_isRead == value)
                    return;
                _isRead = value;
                OnPropertyChanged();
            }
        }

        private List<MaturityScore> _score;

        public List<MaturityScore> Score
        {
            get => _score;
            set
            {
                // Comparing through the Score getter gives the same result as comparing the field.
                // List equality is by reference, so adding or removing items in the current list
                // is not announced.
                if (Equals(Score, value))
                    return;
                _score = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Case Content

        /// <summary>
        /// These are plain auto-properties that start null and raise no PropertyChanged, so bound
        /// views see a new list only when they next read the property.
        /// </summary>
        public List<CaseContent> CaseContents1 { get; set; } = null;
        public List<CaseContent> CaseContents2 { get; set; } = null;

        #endregion

        /// <summary>
        /// The attribute applies to the event's backing field, so any subscribers are excluded from
        /// binary serialization of the favourite.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            PropertyChanged?.Invoke(this, eventArgs);
        }

        /// <summary>
        /// With no argument, CallerMemberName fills in the calling property's name, which is how
        /// each setter above identifies itself.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        #endregion

    }
}
