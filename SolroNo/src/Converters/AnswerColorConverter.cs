/*
 * Maps a result message string to a color for XAML bindings: the exact text "Congratulations!"
 * gives Colors.Green, "Sorry!" gives Colors.Red, and any other text gives Color.Transparent. As a
 * markup extension, it hands out one shared instance that is created lazily.
 */
using System;
using System.Globalization;
using SolroNo.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolroNo.Converters
{
    public class AnswerColorConverter : IMarkupExtension, IValueConverter {

        static AnswerColorConverter _converter;

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (_converter == null)
            {
                _converter = new AnswerColorConverter();
            }

            return _converter;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {

            // A non-string value throws InvalidCastException here. A null value passes the cast,
            // matches no case and falls to the default, giving Transparent.
            string resultValue = (string)value;

            switch (resultValue) {
                case "Congratulations!":
                    return Colors.Green;
                case "Sorry!":
                    return Colors.Red;
                default:
                    return Color.Transparent;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {

            return false;
        }
    }
}
