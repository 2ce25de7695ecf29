/*
 * Bindable model for one wheel option. Id and Chosen raise PropertyChanged when they change. Title
 * and Position are plain properties that do not notify, so bindings are not told of later changes
 * to them.
 */
using System;
using System.ComponentModel;

namespace SolroNo.Models
{
    public class WheelChoices : INotifyPropertyChanged
    {
        long _id;
        public long Id
        {
            get => _id;
            set
            {
                if (_id == value)
                    return;

                _id = value;
                OnPropertyChanged(nameof(Id));
            }
        }

        public string Title { get; set; }
        public double Position { get; set; }

        /// <summary>
        /// Chosen starts false. Writing an equal value returns early without raising an event.
        /// </summary>
        bool _chosen = false;
        public bool Chosen
        {
            get => _chosen;
            set
            {
                if (_chosen == value)
                    return;

                _chosen = value;
                OnPropertyChanged(nameof(Chosen));
            }
        }

        /// <summary>
        /// NonSerialized keeps the event's handlers out of binary serialization of the model.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
