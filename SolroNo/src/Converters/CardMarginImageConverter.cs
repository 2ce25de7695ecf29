using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolroNo.Converters
{
    /// <summary>
    /// Gives a case card's goal row its margin from the case's IsRead flag: a read card shows the
    /// read marker above the row, so the row needs no top margin; an unread card starts with the row
    /// and keeps it 15 below the card's top edge.
    /// </summary>
    public class CardMarginImageConverter : IMarkupExtension, IValueConverter
    {
        static CardMarginImageConverter _converter;

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (_converter == null)
            {
                _converter = new CardMarginImageConverter();
            }

            return _converter;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (bool)value ? new Thickness(0) : new Thickness(0, 15, 0, 0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
