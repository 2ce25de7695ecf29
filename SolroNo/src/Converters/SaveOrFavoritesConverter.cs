using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolroNo.Converters
{
    /// <summary>
    /// Turns a case's IsFavorite flag into the text beside the save button: false invites saving,
    /// true confirms the case was saved.
    /// </summary>
    public class SaveOrFavoritesConverter : IMarkupExtension, IValueConverter
    {
        static SaveOrFavoritesConverter _converter;

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (_converter == null)
            {
                _converter = new SaveOrFavoritesConverter();
            }

            return _converter;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(bool)value)
                return "Save this case?";
            else
                return "Case saved. View this in your favourites";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
