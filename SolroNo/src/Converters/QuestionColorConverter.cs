/*
 * Maps a QuestionState to one of the shared Colors values for a one-way binding. It is used as a
 * markup extension that hands out one cached instance, and ConvertBack throws.
 */
using System;
using System.Globalization;
using SolroNo.Enums;
using SolroNo.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolroNo.Converters
{
    /// <summary>
    /// Colours a quiz progress bar segment by its question's state: unanswered gray, current navy,
    /// wrong red, correct green.
    /// </summary>
    public class QuestionColorConverter : IMarkupExtension, IValueConverter
    {
        static QuestionColorConverter _converter;

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (_converter == null)
            {
                _converter = new QuestionColorConverter();
            }

            return _converter;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value makes this unboxing throw, so the binding must always supply a state.
            switch ((QuestionState)value)
            {
                case QuestionState.Current:
                    return Colors.Navy;
                case QuestionState.Wrong:
                    return Colors.Red;
                case QuestionState.Correct:
                    return Colors.Green;
                // Any state other than Current, Wrong and Correct, unanswered included, falls
                // through to light gray.
                default:
                    return Colors.LightGray;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
