using System;
using System.Globalization;
using SolroNo.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolroNo.Converters
{
    /// <summary>
    /// Picks the font for a target line: the app's Neuzeit font has no italic face, so an italic line
    /// uses the platform's default font (null) and a plain line uses Neuzeit-Book.
    /// </summary>
    public class ItalicToDefaultFontFamilyConverter : IMarkupExtension, IValueConverter
    {
        static ItalicToDefaultFontFamilyConverter _converter;

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (_converter == null)
            {
                _converter = new ItalicToDefaultFontFamilyConverter();
            }

            return _converter;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (bool)value ? null : (string)Fonts.NeuzeitBook;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
