/*
 * Maps true to Images.BoxSelected and false to Images.BoxUnselected; the converter is one-way, as
 * ConvertBack throws.
 */
using System;
using System.Globalization;
using SolroNo.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolroNo.Converters
{
    /// <summary>
    /// Turns an IsSelected flag into the ticked or empty check box image.
    /// </summary>
    public class CheckboxConverter : IMarkupExtension, IValueConverter
    {
        static CheckboxConverter _converter;

        /// <summary>
        /// Returns the single cached instance, made lazily the first time XAML asks for it.
        /// </summary>
        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (_converter == null)
            {
                _converter = new CheckboxConverter();
            }

            return _converter;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-bool value makes the cast throw rather than pick an image.
            return (bool)value ? Images.BoxSelected : Images.BoxUnselected;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
