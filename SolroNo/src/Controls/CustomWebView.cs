using Xamarin.Forms;

namespace SolroNo.Controls
{
    /// <summary>
    /// The web view that shows the home page wheel. It adds nothing to WebView; its own type lets
    /// a platform renderer draw it on a transparent background.
    /// </summary>
    public class CustomWebView : WebView
    {
    }
}
