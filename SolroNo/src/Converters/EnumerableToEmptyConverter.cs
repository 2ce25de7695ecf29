using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace SolroNo.Converters
{
    /// <summary>
    /// Converter to handle cases where an IEnumerable is empty and hide elements in this case.
    /// </summary>
    /// <returns>True if the enumerable is empty, false if non-empty, null if the value is not an enumerable.</returns>
    public class EnumerableToEmptyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Covariance lets sequences of reference types match IEnumerable<object>. Value-type
            // sequences such as List<int> don't match and yield null.
            var enumerable = value as IEnumerable<object>;
            // Any() reads at most one element. null propagates, so a non-sequence gives null
            // rather than true or false.
            return !enumerable?.Any();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
