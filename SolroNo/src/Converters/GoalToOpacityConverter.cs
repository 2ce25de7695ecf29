using System;
using System.Globalization;
using Xamarin.Forms;

namespace SolroNo.Converters
{
    /// <summary>
    /// Shows a selected goal in the case filter fully opaque and an unselected one faded.
    /// </summary>
    public class GoalToOpacityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (bool)value ? 1d : 0.3d;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
