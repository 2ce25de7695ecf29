using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using SolroNo.Core.DTO;

namespace SolroNo.Models
{
    /// <summary>
    /// Adds the parsed content blocks, the excerpt and the saved state to the CaseStudiesDTO data.
    /// The parsed blocks are cached with the case, so they are plain serializable properties.
    /// </summary>
    public class Case : CaseStudiesDTO, INotifyPropertyChanged
    {
        public List<CaseContent> CaseContents1 { get; set; }

        public List<CaseContent> CaseContents2 { get; set; }

        public string Excerpt { get; set; }

        /// <summary>
        /// A placeholder card that is not a real case; nothing makes one, so it is always false.
        /// </summary>
        public bool IsFakeCase { get; }

        #region Property Changed Interfaces

        private bool _isFavorite;

        /// <summary>
        /// Raises PropertyChanged so the case page's save label follows a save.
        /// </summary>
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
