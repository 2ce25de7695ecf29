/*
 * Maps true to FontAttributes.Italic and false to FontAttributes.None for one-way bindings, since
 * ConvertBack throws.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolroNo.Converters
{
    /// <summary>
    /// Turns a target line's IsItalicized flag into italic or plain font attributes.
    /// </summary>
    public class BoolToItalicizedConverter : IMarkupExtension, IValueConverter
    {
        static BoolToItalicizedConverter _converter;

        /// <summary>
        /// Every XAML use of the markup extension gets the one instance created on first use and
        /// kept in the static field.
        /// </summary>
        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (_converter == null)
            {
                _converter = new BoolToItalicizedConverter();
            }

            return _converter;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The unboxing cast throws when the bound value is null or not a bool.
            return (bool)value ? FontAttributes.Italic : FontAttributes.None;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
