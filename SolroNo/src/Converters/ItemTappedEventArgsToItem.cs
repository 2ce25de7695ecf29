using System;
using System.Globalization;
using Xamarin.Forms;

namespace SolroNo.Converters
{
    /// <summary>
    /// Takes the tapped item out of a list view's ItemTapped event args, so a command receives the
    /// item itself.
    /// </summary>
    public class ItemTappedEventArgsToItem : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ((ItemTappedEventArgs)value).Item;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
