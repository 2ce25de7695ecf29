using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolroNo.Converters
{
    /// <summary>
    /// Gives a goal button on the case page a border when the goal is the case's primary goal
    /// (IsPrimary) and none otherwise.
    /// </summary>
    public class BorderWidthConverter : IMarkupExtension, IValueConverter
    {
        static BorderWidthConverter _converter;

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (_converter == null)
            {
                _converter = new BorderWidthConverter();
            }

            return _converter;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (bool)value ? 3d : 0d;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
