/*
 * Maps a goal number to its standard goal icon from Images for XAML bindings. Convert returns null
 * for a null value, the matching Images.IcGoal entry for 1 through 17, and an empty string for any
 * other int. ConvertBack just returns false. ProvideValue creates one static instance on first use
 * and returns it for every markup use.
 */
using System;
using System.Globalization;
using SolroNo.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolroNo.Converters
{
    public class GoalNumberToImageConverter : IMarkupExtension, IValueConverter
    {
        /// <summary>
        /// Lazily created shared instance. The converter keeps no per-use state, so all bindings go
        /// through this one object.
        /// </summary>
        static GoalNumberToImageConverter _converter;

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (_converter == null) {
                _converter = new GoalNumberToImageConverter();
            }

            return _converter;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;

            // Unboxing needs a boxed int: a long, a string or any other type throws
            // InvalidCastException. Example: 3 returns Images.IcGoal3, while 0 or 18 reach the
            // default.
            switch ((int)value)
            {
                case 1:
                    return Images.IcGoal1;
                case 2:
                    return Images.IcGoal2;
                case 3:
                    return Images.IcGoal3;
                case 4:
                    return Images.IcGoal4;
                case 5:
                    return Images.IcGoal5;
                case 6:
                    return Images.IcGoal6;
                case 7:
                    return Images.IcGoal7;
                case 8:
                    return Images.IcGoal8;
                case 9:
                    return Images.IcGoal9;
                case 10:
                    return Images.IcGoal10;
                case 11:
                    return Images.IcGoal11;
                case 12:
                    return Images.IcGoal12;
                case 13:
                    return Images.IcGoal13;
                case 14:
                    return Images.IcGoal14;
                case 15:
                    return Images.IcGoal15;
                case 16:
                    return Images.IcGoal16;
                case 17:
                    return Images.IcGoal17;
                default:
                    return string.Empty;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return false;
        }
    }
}
