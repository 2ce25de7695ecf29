// Stand-in for the Rg.Plugins.Popup package (popup pages shown above the current page), which is
// not available from the package registry here. The app's XAML names this assembly and sets the
// two background properties; nothing draws a popup here, so they are only kept.
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    /// <summary>
    /// A page shown above the current page instead of replacing it; open popups are listed by
    /// PopupNavigation.
    /// </summary>
    public class PopupPage : ContentPage
    {
        /// <summary>
        /// Whether taps on the background reach the page underneath.
        /// </summary>
        public bool BackgroundInputTransparent { get; set; }

        /// <summary>
        /// Whether a tap on the background closes the popup.
        /// </summary>
        public bool CloseWhenBackgroundIsClicked { get; set; } = true;
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    /// <summary>
    /// App.xaml.cs imports this namespace and uses nothing from it; a namespace only exists in an
    /// assembly through a type.
    /// </summary>
    internal static class Placeholder
    {
    }
}
