using System;
using System.Globalization;
using Xamarin.Forms;

namespace SolroNo.Converters
{
    /// <summary>
    /// Names the maturity level of an area score from 0 to 5, shown after the score on a result card;
    /// a score outside that range gives an empty text.
    /// </summary>
    public class ScoreToLevelConverter : IValueConverter
    {
        static readonly string[] Levels =
        {
            "Not started", "Beginner", "Developing", "Established", "Advanced", "Leading"
        };

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var score = (int)value;
            return score >= 0 && score < Levels.Length ? Levels[score] : string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
