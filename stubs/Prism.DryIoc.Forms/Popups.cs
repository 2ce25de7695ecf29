// Stand-in for Prism.Plugin.Popups, which is not available from the package registry here. The
// navigation service of this stand-in already handles popup pages, so registering it is all that
// is left to do.
using Prism.Ioc;
using Prism.Navigation;

namespace Prism.Plugin.Popups
{
    public static class PopupRegistrationExtensions
    {
        /// <summary>
        /// Registers the popup-aware navigation service; calling it again replaces the earlier
        /// registration.
        /// </summary>
        public static void RegisterPopupNavigationService(this IContainerRegistry containerRegistry)
        {
            containerRegistry.Register(typeof(INavigationService), typeof(PageNavigationService));
        }
    }
}
