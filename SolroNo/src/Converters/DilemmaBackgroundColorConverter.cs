/*
 * Converter and markup extension for background colors. Convert unboxes the value as a bool and
 * returns Color.White, and ProvideValue returns the instance XAML created.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolroNo.Converters
{
    /// <summary>
    /// A class to convert a bool to a color.
    /// </summary>
    public class DilemmaBackgroundColorConverter : IMarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // This unboxing throws for null or for a value that is not a bool.
            var myValue = (bool)value;

            return Color.White;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
