/*
 * Maps a goal number to the goal icon variant without text, for XAML bindings. A null value
 * returns null, 1 through 17 return the matching Images entry with the NoText suffix, and other
 * ints return an empty string. ConvertBack returns false. ProvideValue hands every markup use the
 * same lazily created static instance.
 */
using System;
using System.Globalization;
using SolroNo.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolroNo.Converters
{
    public class GoalNumberToNoTextImageConverter : IMarkupExtension, IValueConverter
    {
        /// <summary>
        /// Created on the first ProvideValue call and returned on every later one. The converter
        /// holds no per-binding data.
        /// </summary>
        static GoalNumberToNoTextImageConverter _converter;

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (_converter == null) {
                _converter = new GoalNumberToNoTextImageConverter();
            }

            return _converter;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;

            // Only a boxed int unboxes here, so long or string values throw InvalidCastException.
            // Example: 7 returns Images.IcGoal7NoText, and 0 falls to the default.
            switch ((int)value)
            {
                case 1:
                    return Images.IcGoal1NoText;
                case 2:
                    return Images.IcGoal2NoText;
                case 3:
                    return Images.IcGoal3NoText;
                case 4:
                    return Images.IcGoal4NoText;
                case 5:
                    return Images.IcGoal5NoText;
                case 6:
                    return Images.IcGoal6NoText;
                case 7:
                    return Images.IcGoal7NoText;
                case 8:
                    return Images.IcGoal8NoText;
                case 9:
                    return Images.IcGoal9NoText;
                case 10:
                    return Images.IcGoal10NoText;
                case 11:
                    return Images.IcGoal11NoText;
                case 12:
                    return Images.IcGoal12NoText;
                case 13:
                    return Images.IcGoal13NoText;
                case 14:
                    return Images.IcGoal14NoText;
                case 15:
                    return Images.IcGoal15NoText;
                case 16:
                    return Images.IcGoal16NoText;
                case 17:
                    return Images.IcGoal17NoText;
                default:
                    // Any number not in 1–17 yields an empty string, not null.
                    return string.Empty;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return false;
        }
    }
}
