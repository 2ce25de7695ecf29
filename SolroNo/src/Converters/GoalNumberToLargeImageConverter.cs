/*
 * Maps a goal number to the large variant of its goal icon for XAML bindings. Null gives null, 1
 * through 17 give the matching Images.IcLargeGoal entry, and any other int gives an empty string.
 * ConvertBack returns false. ProvideValue lazily builds one static instance that every markup use
 * shares.
 */
using System;
using System.Globalization;
using SolroNo.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolroNo.Converters
{
    public class GoalNumberToLargeImageConverter : IMarkupExtension, IValueConverter
    {
        /// <summary>
        /// Single shared converter, created the first time ProvideValue runs. No other state lives
        /// on the class.
        /// </summary>
        static GoalNumberToLargeImageConverter _converter;

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (_converter == null) {
                _converter = new GoalNumberToLargeImageConverter();
            }

            return _converter;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;

            // The value must be a boxed int, since any other type fails the unboxing cast.
            // Example: 12 returns Images.IcLargeGoal12.
            switch ((int)value)
            {
                case 1:
                    return Images.IcLargeGoal1;
                case 2:
                    return Images.IcLargeGoal2;
                case 3:
                    return Images.IcLargeGoal3;
                case 4:
                    return Images.IcLargeGoal4;
                case 5:
                    return Images.IcLargeGoal5;
                case 6:
                    return Images.IcLargeGoal6;
                case 7:
                    return Images.IcLargeGoal7;
                case 8:
                    return Images.IcLargeGoal8;
                case 9:
                    return Images.IcLargeGoal9;
                case 10:
                    return Images.IcLargeGoal10;
                case 11:
                    return Images.IcLargeGoal11;
                case 12:
                    return Images.IcLargeGoal12;
                case 13:
                    return Images.IcLargeGoal13;
                case 14:
                    return Images.IcLargeGoal14;
                case 15:
                    return Images.IcLargeGoal15;
                case 16:
                    return Images.IcLargeGoal16;
                case 17:
                    return Images.IcLargeGoal17;
                default:
                    // Numbers outside 1–17, including 0 and negatives, get an empty string rather
                    // than null.
                    return string.Empty;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return false;
        }
    }
}
