using System;
using System.Globalization;
using SolroNo.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolroNo.Converters
{
    /// <summary>
    /// Colours the text of a dilemma answer: maroon, the dilemmas' colour, when the answer is
    /// checked, dark gray otherwise.
    /// </summary>
    public class SelectedDilemmaToTextColorConverter : IMarkupExtension, IValueConverter
    {
        static SelectedDilemmaToTextColorConverter _converter;

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (_converter == null)
            {
                _converter = new SelectedDilemmaToTextColorConverter();
            }

            return _converter;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (bool)value ? (Color)Application.Current.Resources["LightMaroon"] : Colors.DarkGray;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
