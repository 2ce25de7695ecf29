/*
 * Chooses a goal icon for a Case from its MainGoal number, for use in XAML bindings. Convert maps
 * 0 to the question-mark image and 1 through 17 to the matching Images.IcGoal entry. ConvertBack
 * throws, so the binding is one-way. ProvideValue creates one static instance on first use, and
 * every markup use shares it.
 */
using System;
using System.Globalization;
using SolroNo.Models;
using SolroNo.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolroNo.Converters
{
    public class CaseToGoalImageConverter : IMarkupExtension, IValueConverter
    {
        /// <summary>
        /// Shared instance, created on the first ProvideValue call and reused afterwards. The class
        /// keeps no other state.
        /// </summary>
        static CaseToGoalImageConverter _converter;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Case myCase = value as Case;

            // The 'as' cast makes both null and any non-Case value return null rather than throw.
            if (myCase == null)
                return null;

            // Example: MainGoal 5 returns Images.IcGoal5, and MainGoal 0 returns
            // Images.QuestionMark.
            switch (myCase.MainGoal)
            {
                case 0:
                    return Images.QuestionMark;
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
                    // Values outside 0–17, such as 18 or -1, throw here. The number-based goal
                    // converters instead return an empty string for them.
                    throw new ArgumentException("Invalid Goal Number");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (_converter == null)
            {
                _converter = new CaseToGoalImageConverter();
            }

            return _converter;
        }
    }
}
