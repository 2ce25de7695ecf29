using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolroNo.Converters
{
    /// <summary>
    /// Shows an element while a string equals ConverterParameter, or, with no parameter, while the
    /// string is null or empty. On the quiz page the answer buttons show while AnswerResult is empty
    /// (no answer yet), and the completed bar shows once QuestionNumber is the quiz-completed text.
    /// </summary>
    public class StringToIsVisibleConverter : IMarkupExtension, IValueConverter
    {
        static StringToIsVisibleConverter _converter;

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (_converter == null)
            {
                _converter = new StringToIsVisibleConverter();
            }

            return _converter;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = value as string;
            return parameter == null ? string.IsNullOrEmpty(text) : text == (string)parameter;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
