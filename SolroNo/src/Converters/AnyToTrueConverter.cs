using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolroNo.Converters
{
    /// <summary>
    /// Shows an element while a value is present: true for any value other than null or an empty
    /// string, for example the CONTINUE button once a quiz question has been answered.
    /// </summary>
    public class AnyToTrueConverter : IMarkupExtension, IValueConverter
    {
        static AnyToTrueConverter _converter;

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (_converter == null)
            {
                _converter = new AnyToTrueConverter();
            }

            return _converter;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is string text ? text.Length > 0 : value != null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
