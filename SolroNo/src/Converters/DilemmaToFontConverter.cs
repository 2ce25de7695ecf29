using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolroNo.Converters
{
    /// <summary>
    /// Picks the font of a dilemma answer: the heavy Neuzeit face when the answer is checked, the
    /// book face otherwise.
    /// </summary>
    public class DilemmaToFontConverter : IMarkupExtension, IValueConverter
    {
        static DilemmaToFontConverter _converter;

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (_converter == null)
            {
                _converter = new DilemmaToFontConverter();
            }

            return _converter;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var key = (bool)value ? "Neuzeit-BookHeavy" : "Neuzeit-Book";
            return (string)(OnPlatform<string>)Application.Current.Resources[key];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
