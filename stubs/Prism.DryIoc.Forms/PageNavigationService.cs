// Stand-in for Prism.Forms' page navigation together with Prism.Plugin.Popups' popup navigation,
// which are not available from the package registry here. Pages are made by their registered name
// and kept by Xamarin.Forms itself (Application.MainPage, its NavigationPage, the modal stack);
// popups by the Rg.Plugins.Popup stand-in's PopupNavigation.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Prism.Ioc;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Prism.Navigation
{
    /// <summary>
    /// Navigates by page name. Each page made by name gets its own service, handed to its view
    /// model; the application's service and those in singletons belong to no page and work from
    /// whatever is on top.
    /// </summary>
    public class PageNavigationService : INavigationService
    {
        /// <summary>
        /// Where each page made by name was placed, e.g. "/NavigationPage/StartPage".
        /// </summary>
        private static readonly ConditionalWeakTable<Page, string> paths = new ConditionalWeakTable<Page, string>();

        private readonly PrismContainer container;

        /// <summary>
        /// The page this service belongs to, or null.
        /// </summary>
        private Page owner;

        public PageNavigationService(PrismContainer container)
        {
            this.container = container;
        }

        /// <summary>
        /// Raised for every navigation that ends in an exception; the app itself never reads the
        /// results, so a host can show failures through this.
        /// </summary>
        public static event Action<Exception> NavigationFailed;

        private static IReadOnlyList<PopupPage> Popups => PopupNavigation.Instance.PopupStack;

        private static Page TopPopup => Popups.LastOrDefault();

        public Task<INavigationResult> GoBackAsync()
        {
            return GoBackAsync(null);
        }

        public Task<INavigationResult> NavigateAsync(string name)
        {
            return NavigateAsync(name, null, false);
        }

        public Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters)
        {
            return NavigateAsync(name, parameters, false);
        }

        /// <summary>
        /// Forward navigation. "/A/B" (or any name while nothing is shown yet) builds a new
        /// MainPage and destroys everything shown before; "A/B" pushes from the current page;
        /// "../A" also removes the current page. A PopupPage opens above everything; any other
        /// page closes the open popups first. Pages after a NavigationPage go into it.
        /// </summary>
        internal async Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters, bool modal)
        {
            try
            {
                var segments = name.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                var absolute = name.StartsWith("/") || Application.Current.MainPage == null;
                var removeCurrent = segments.FirstOrDefault() == "..";
                if (removeCurrent)
                {
                    segments.RemoveAt(0);
                }
                var navigation = new NavigationParameters(parameters, NavigationMode.New);
                var from = TopPopup ?? (absolute ? TopPage() : Host());
                if (!await CanNavigate(from, navigation))
                {
                    return new NavigationResult(false, null);
                }

                var closed = new List<Page>();
                if (absolute)
                {
                    closed.AddRange(ClosePopups());
                    var main = Application.Current.MainPage;
                    while (main?.Navigation.ModalStack.Count > 0)
                    {
                        closed.Add(await main.Navigation.PopModalAsync());
                    }
                    if (main != null)
                    {
                        closed.Add(main);
                    }
                }
                var host = absolute ? null : Host();
                var current = host;
                var shown = new List<(Page Page, INavigationParameters Parameters)>();
                for (var i = 0; i < segments.Count; i++)
                {
                    var registered = container.GetPage(segments[i]);
                    var below = typeof(PopupPage).IsAssignableFrom(registered.View) ? TopPopup ?? host : host;
                    var basePath = PathOf(below);
                    if (removeCurrent && i == 0)
                    {
                        basePath = basePath.Substring(0, Math.Max(0, basePath.LastIndexOf('/')));
                    }
                    var page = CreatePage(registered, basePath + "/" + segments[i]);
                    var pageParameters = i == segments.Count - 1 ? navigation : new NavigationParameters(parameters, NavigationMode.New);
                    (page.BindingContext as INavigatingAware)?.OnNavigatingTo(pageParameters);
                    if (page is PopupPage popup)
                    {
                        PopupNavigation.Instance.Push(popup);
                    }
                    else
                    {
                        closed.AddRange(ClosePopups());
                        await Place(page, host, modal && i == 0);
                        host = page;
                    }
                    shown.Add((page, pageParameters));
                }
                if (removeCurrent && current?.Parent is NavigationPage currentNavigation)
                {
                    currentNavigation.Navigation.RemovePage(current);
                    closed.Add(current);
                }

                (from?.BindingContext as INavigatedAware)?.OnNavigatedFrom(navigation);
                foreach (var (page, pageParameters) in shown)
                {
                    (page.BindingContext as INavigatedAware)?.OnNavigatedTo(pageParameters);
                    // A page of a deep link that a later page covers is left at once.
                    if (page != shown.Last().Page && !(shown.Last().Page is PopupPage))
                    {
                        (page.BindingContext as INavigatedAware)?.OnNavigatedFrom(pageParameters);
                    }
                }
                closed.ForEach(Destroy);
                return new NavigationResult(true, null);
            }
            catch (Exception e)
            {
                return Fail(e);
            }
        }

        /// <summary>
        /// Closes the service's page (a popup, or a page of a NavigationPage or the modal stack),
        /// or for a service of no page the top popup or page, and hands the parameters in Back
        /// mode to the page that shows again.
        /// </summary>
        public async Task<INavigationResult> GoBackAsync(INavigationParameters parameters)
        {
            try
            {
                var leaving = owner ?? TopPopup ?? TopPage();
                var navigation = new NavigationParameters(parameters, NavigationMode.Back);
                if (!await CanNavigate(leaving, navigation))
                {
                    return new NavigationResult(false, null);
                }
                var (below, close) = BackStep(leaving);
                if (below == null)
                {
                    return Fail(new InvalidOperationException($"There is no page to go back to from {leaving?.GetType().Name}."));
                }

                (below.BindingContext as INavigatingAware)?.OnNavigatingTo(navigation);
                var closed = leaving is PopupPage ? new List<Page>() : ClosePopups();
                closed.Add(await close());
                (leaving.BindingContext as INavigatedAware)?.OnNavigatedFrom(navigation);
                (below.BindingContext as INavigatedAware)?.OnNavigatedTo(navigation);
                closed.ForEach(Destroy);
                return new NavigationResult(true, null);
            }
            catch (Exception e)
            {
                return Fail(e);
            }
        }

        /// <summary>
        /// Closes all popups as one step back to the page underneath.
        /// </summary>
        internal Task<INavigationResult> ClearPopupStackAsync(INavigationParameters parameters)
        {
            try
            {
                if (Popups.Count > 0)
                {
                    var navigation = new NavigationParameters(parameters, NavigationMode.Back);
                    var below = TopPage();
                    (below?.BindingContext as INavigatingAware)?.OnNavigatingTo(navigation);
                    var closed = ClosePopups();
                    closed.ForEach(p => (p.BindingContext as INavigatedAware)?.OnNavigatedFrom(navigation));
                    (below?.BindingContext as INavigatedAware)?.OnNavigatedTo(navigation);
                    closed.ForEach(Destroy);
                }
                return Task.FromResult<INavigationResult>(new NavigationResult(true, null));
            }
            catch (Exception e)
            {
                return Task.FromResult(Fail(e));
            }
        }

        internal string GetNavigationUriPath()
        {
            return PathOf(owner ?? TopPopup ?? TopPage());
        }

        /// <summary>
        /// Makes a page and its view model, which gets a navigation service of that page. The
        /// path is known before the view model is built.
        /// </summary>
        private Page CreatePage((Type View, Type ViewModel) registered, string path)
        {
            var page = (Page)Activator.CreateInstance(registered.View);
            paths.Add(page, path);
            if (registered.ViewModel != null)
            {
                page.BindingContext = container.Resolve(registered.ViewModel, new PageNavigationService(container) { owner = page });
            }
            return page;
        }

        /// <summary>
        /// Shows a page that is not a popup: as MainPage when there is no host, else pushed on the
        /// host's NavigationPage, else (or when asked, or for a NavigationPage) modally.
        /// </summary>
        private static Task Place(Page page, Page host, bool modal)
        {
            if (host == null)
            {
                Application.Current.MainPage = page;
                return Task.CompletedTask;
            }
            var navigationPage = host as NavigationPage ?? host.Parent as NavigationPage;
            if (modal || navigationPage == null || page is NavigationPage)
            {
                return Application.Current.MainPage.Navigation.PushModalAsync(page);
            }
            return navigationPage.PushAsync(page);
        }

        /// <summary>
        /// The page that shows again once <paramref name="leaving"/> is closed (null when there is
        /// none) and the step that closes it, giving the page to destroy.
        /// </summary>
        private static (Page Below, Func<Task<Page>> Close) BackStep(Page leaving)
        {
            if (leaving is PopupPage popup)
            {
                var at = Popups.ToList().IndexOf(popup);
                var belowPopup = at < 0 ? null : at > 0 ? Popups[at - 1] : TopPage();
                return (belowPopup, () =>
                {
                    PopupNavigation.Instance.Remove(popup);
                    return Task.FromResult<Page>(popup);
                });
            }
            if (leaving == null || !IsShown(leaving))
            {
                return (null, null);
            }
            var navigationPage = leaving.Parent as NavigationPage;
            var stack = navigationPage?.Navigation.NavigationStack.ToList() ?? new List<Page>();
            var index = stack.IndexOf(leaving);
            if (index > 0)
            {
                return (stack[index - 1], async () =>
                {
                    if (navigationPage.CurrentPage == leaving)
                    {
                        await navigationPage.PopAsync();
                    }
                    else
                    {
                        navigationPage.Navigation.RemovePage(leaving);
                    }
                    return leaving;
                });
            }
            var main = Application.Current.MainPage;
            var modals = main.Navigation.ModalStack;
            if (modals.LastOrDefault() != (navigationPage ?? leaving))
            {
                return (null, null);
            }
            return (Top(modals.Count > 1 ? modals[modals.Count - 2] : main), () => main.Navigation.PopModalAsync());
        }

        /// <summary>
        /// The service's own page while it is shown and not a popup, else the page on top.
        /// </summary>
        private Page Host()
        {
            return owner != null && !(owner is PopupPage) && IsShown(owner) ? owner : TopPage();
        }

        /// <summary>
        /// The top page below the popups: the top modal page, else MainPage (for a
        /// NavigationPage, its current page).
        /// </summary>
        private static Page TopPage()
        {
            var main = Application.Current.MainPage;
            var modals = main?.Navigation.ModalStack;
            return Top(modals?.Count > 0 ? modals[modals.Count - 1] : main);
        }

        private static Page Top(Page page)
        {
            return page is NavigationPage navigationPage ? navigationPage.CurrentPage : page;
        }

        private static bool IsShown(Page page)
        {
            var main = Application.Current.MainPage;
            return page == main
                || main?.Navigation.ModalStack.Contains(page) == true
                || (page.Parent is NavigationPage navigationPage && navigationPage.Navigation.NavigationStack.Contains(page) && IsShown(navigationPage));
        }

        private static string PathOf(Page page)
        {
            return page != null && paths.TryGetValue(page, out var path) ? path : "";
        }

        /// <summary>
        /// Asks the page's view model whether it may be left; false stops the navigation.
        /// </summary>
        private static async Task<bool> CanNavigate(Page page, INavigationParameters parameters)
        {
            var context = page?.BindingContext;
            return (!(context is IConfirmNavigation confirm) || confirm.CanNavigate(parameters))
                && (!(context is IConfirmNavigationAsync confirmAsync) || await confirmAsync.CanNavigateAsync(parameters));
        }

        /// <summary>
        /// Takes all popups off the stack without telling them; returns them top first.
        /// </summary>
        private static List<Page> ClosePopups()
        {
            var closed = Popups.Reverse().ToList();
            closed.ForEach(PopupNavigation.Instance.Remove);
            return closed.Cast<Page>().ToList();
        }

        /// <summary>
        /// Destroys a closed page's view model (for a NavigationPage, those of its pages, top
        /// first) and detaches it.
        /// </summary>
        private static void Destroy(Page page)
        {
            if (page is NavigationPage navigationPage)
            {
                navigationPage.Navigation.NavigationStack.Reverse().ToList().ForEach(Destroy);
            }
            (page.BindingContext as IDestructible)?.Destroy();
            page.BindingContext = null;
        }

        private static INavigationResult Fail(Exception exception)
        {
            NavigationFailed?.Invoke(exception);
            return new NavigationResult(false, exception);
        }

        private class NavigationResult : INavigationResult
        {
            public NavigationResult(bool success, Exception exception)
            {
                Success = success;
                Exception = exception;
            }

            public bool Success { get; }

            public Exception Exception { get; }
        }
    }
}
