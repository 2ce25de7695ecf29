// Stand-in for Xamarin.Essentials' Browser: the package's netstandard build throws for it off a
// phone. Instead of opening the in-app browser, OpenAsync shows the address on the console and
// raises Opened.
using System;
using System.Drawing;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// How the in-app browser looks.
    /// </summary>
    public class BrowserLaunchOptions
    {
        public Color? PreferredToolbarColor { get; set; }

        public Color? PreferredControlColor { get; set; }
    }

    /// <summary>
    /// Opens web pages.
    /// </summary>
    public static class Browser
    {
        /// <summary>
        /// Raised (sender null) with each address opened.
        /// </summary>
        public static event EventHandler<Uri> Opened;

        /// <summary>
        /// Opens the address given as text.
        /// </summary>
        public static Task OpenAsync(string uri, BrowserLaunchOptions options)
        {
            return OpenAsync(new Uri(uri), options);
        }

        /// <summary>
        /// Shows the address on the console as the browser would open it; true when opened.
        /// </summary>
        public static Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options)
        {
            Console.Out.WriteLine($"Browser opens {uri.AbsoluteUri}");
            Opened?.Invoke(null, uri);
            return Task.FromResult(true);
        }
    }
}
