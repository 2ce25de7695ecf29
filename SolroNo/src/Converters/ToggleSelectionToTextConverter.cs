using System;
using System.Globalization;
using Xamarin.Forms;

namespace SolroNo.Converters
{
    /// <summary>
    /// Gives the case filter's toggle button its text from IsCleared: when every goal is cleared the
    /// button selects all, otherwise it clears all.
    /// </summary>
    public class ToggleSelectionToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (bool)value ? "SELECT ALL" : "CLEAR ALL";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
