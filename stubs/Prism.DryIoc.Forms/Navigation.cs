// Stand-in for Prism.Forms' and Prism.Plugin.Popups' navigation interfaces, which are not
// available from the package registry here: what the app's view models implement and call.
using System;
using System.Threading.Tasks;

namespace Prism.Navigation
{
    /// <summary>
    /// Navigation by page name, for the page the service belongs to.
    /// </summary>
    public interface INavigationService
    {
        Task<INavigationResult> GoBackAsync();

        Task<INavigationResult> GoBackAsync(INavigationParameters parameters);

        Task<INavigationResult> NavigateAsync(string name);

        Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters);
    }

    /// <summary>
    /// How a navigation ended. Navigation never throws at its caller; a failure is reported here.
    /// </summary>
    public interface INavigationResult
    {
        /// <summary>
        /// False when a page refused to be left, when there was nothing to go back to, or on an
        /// exception.
        /// </summary>
        bool Success { get; }

        Exception Exception { get; }
    }

    public interface INavigatedAware
    {
        void OnNavigatedFrom(INavigationParameters parameters);

        void OnNavigatedTo(INavigationParameters parameters);
    }

    public interface INavigatingAware
    {
        /// <summary>
        /// Called before the page is shown.
        /// </summary>
        void OnNavigatingTo(INavigationParameters parameters);
    }

    public interface INavigationAware : INavigatedAware, INavigatingAware
    {
    }

    /// <summary>
    /// Called on a page's view model once the page is closed for good.
    /// </summary>
    public interface IDestructible
    {
        void Destroy();
    }

    /// <summary>
    /// Asked before its page is left; false keeps the page. Entries added to the parameters reach
    /// the page shown next.
    /// </summary>
    public interface IConfirmNavigation
    {
        bool CanNavigate(INavigationParameters parameters);
    }

    /// <summary>
    /// The asynchronous form of IConfirmNavigation.
    /// </summary>
    public interface IConfirmNavigationAsync
    {
        Task<bool> CanNavigateAsync(INavigationParameters parameters);
    }

    public static class INavigationServiceExtensions
    {
        /// <summary>
        /// With useModalNavigation true the page is pushed modally. The animation is not shown
        /// here, so animated is ignored.
        /// </summary>
        public static Task<INavigationResult> NavigateAsync(this INavigationService navigationService, string name,
            INavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true)
        {
            return ((PageNavigationService)navigationService).NavigateAsync(name, parameters, useModalNavigation == true);
        }

        /// <summary>
        /// The names from the first page to the service's own page, e.g. "/NavigationPage/StartPage";
        /// for a service of no page, to the page on top. Already known in a view model's
        /// constructor.
        /// </summary>
        public static string GetNavigationUriPath(this INavigationService navigationService)
        {
            return ((PageNavigationService)navigationService).GetNavigationUriPath();
        }

        /// <summary>
        /// Closes every open popup, handing the parameters in Back mode to the page underneath.
        /// Succeeds without doing anything when no popup is open.
        /// </summary>
        public static Task<INavigationResult> ClearPopupStackAsync(this INavigationService navigationService,
            INavigationParameters parameters = null, bool animated = true)
        {
            return ((PageNavigationService)navigationService).ClearPopupStackAsync(parameters);
        }
    }
}
