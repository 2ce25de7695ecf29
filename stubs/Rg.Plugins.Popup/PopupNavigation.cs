// Stand-in for the Rg.Plugins.Popup package: the stack of open popups, kept in order from the
// lowest to the top one, so that navigation can open and close them and a host can show the top one.
using System.Collections.Generic;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Services
{
    /// <summary>
    /// The open popups of the running application.
    /// </summary>
    public class PopupNavigation
    {
        private readonly List<PopupPage> popupStack = new List<PopupPage>();

        public static PopupNavigation Instance { get; } = new PopupNavigation();

        /// <summary>
        /// Open popups, the last one on top.
        /// </summary>
        public IReadOnlyList<PopupPage> PopupStack => popupStack;

        /// <summary>
        /// Opens the popup above everything else. Its parent is the application, so the
        /// application's resources and implicit styles reach it.
        /// </summary>
        public void Push(PopupPage page)
        {
            page.Parent = Application.Current;
            popupStack.Add(page);
        }

        /// <summary>
        /// Closes the popup wherever it is in the stack.
        /// </summary>
        public void Remove(PopupPage page)
        {
            popupStack.Remove(page);
            page.Parent = null;
        }
    }
}
