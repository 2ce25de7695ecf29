/*
 * Turns a saved flag into prompt text: false gives "Save this goal?" and true gives the saved
 * confirmation. As a markup extension it returns the instance XAML created, so each use has its
 * own converter.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolroNo.Converters
{
    public class BooleanToIsGoalHelpfulConverter : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing needs a bool, so null or any other type throws here.
            if (!(bool)value)
                return "Save this goal?";
            else
                return "Goal saved. View this in your favourites";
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
