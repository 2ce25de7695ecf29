using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolroNo.Converters
{
    /// <summary>
    /// Turns a goal number from 1 to 17 into that goal's colour (the Global Goals' published palette,
    /// which the app's Red and Green also come from); any other number gives the default colour.
    /// </summary>
    public class GoalToColorConverter : IMarkupExtension, IValueConverter
    {
        static GoalToColorConverter _converter;

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (_converter == null)
            {
                _converter = new GoalToColorConverter();
            }

            return _converter;
        }

        static readonly Color[] GoalColors =
        {
            Color.FromHex("#E5243B"), Color.FromHex("#DDA63A"), Color.FromHex("#4C9F38"),
            Color.FromHex("#C5192D"), Color.FromHex("#FF3A21"), Color.FromHex("#26BDE2"),
            Color.FromHex("#FCC30B"), Color.FromHex("#A21942"), Color.FromHex("#FD6925"),
            Color.FromHex("#DD1367"), Color.FromHex("#FD9D24"), Color.FromHex("#BF8B2E"),
            Color.FromHex("#3F7E44"), Color.FromHex("#0A97D9"), Color.FromHex("#56C02B"),
            Color.FromHex("#00689D"), Color.FromHex("#19486A")
        };

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var goal = (int)value;
            return goal >= 1 && goal <= GoalColors.Length ? GoalColors[goal - 1] : Color.Default;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
