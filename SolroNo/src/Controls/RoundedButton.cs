using SolroNo.Resources;
using Xamarin.Forms;

namespace SolroNo.Controls
{
    /// <summary>
    /// The app's pill-shaped action button: white text on navy with fully rounded ends. Values set
    /// in XAML, such as FontFamily or WidthRequest, override these defaults.
    /// </summary>
    public class RoundedButton : Button
    {
        public RoundedButton()
        {
            BackgroundColor = Colors.Navy;
            TextColor = Color.White;
            HeightRequest = 44;
            CornerRadius = 22;
            Padding = new Thickness(30, 0);
            FontFamily = Fonts.NeuzeitBook;
        }
    }
}
