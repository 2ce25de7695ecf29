// Stand-in for the phone that runs the app: the platform head (it registers the platform
// services IToastService and IDeviceService, then starts the app) and the screen the user taps.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Prism;
using Prism.Ioc;
using Prism.Navigation;
using Rg.Plugins.Popup.Services;
using SolroNo.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace SolroNo.Host
{
    /// <summary>
    /// The app on its phone. All UI work runs on the phone's UI thread; the methods here post it
    /// there and wait.
    /// </summary>
    public sealed class Phone : IDisposable
    {
        private static readonly PhonePlatform platform = new PhonePlatform();
        private Page shown;

        private Phone()
        {
            HttpWatch.Start();
            Ui.Error += Report;
            Ui.AfterWork += TrackShownPage;
            platform.Loop = Ui;
            Device.PlatformServices = platform;
            DependencyService.Register<ISystemResourcesProvider, PhonePlatform.SystemResources>();
            PageNavigationService.NavigationFailed += Report;
        }

        public UiLoop Ui { get; } = new UiLoop();

        public App App { get; private set; }

        /// <summary>
        /// Toasts, errors and failed navigations, as the screen shows them.
        /// </summary>
        public event Action<string> Message;

        public List<string> Toasts { get; } = new List<string>();

        public List<Exception> Errors { get; } = new List<Exception>();

        /// <summary>
        /// Starts the app the way the phone does and waits until it shows its first page.
        /// </summary>
        public static async Task<Phone> StartAsync()
        {
            var phone = new Phone();
            await phone.Ui.Invoke(() => phone.App = new App(new PlatformInitializer(phone)));
            await phone.WaitIdleAsync();
            return phone;
        }

        /// <summary>
        /// The page on top: the top popup, else the top modal page, else the current page.
        /// Read it on the UI thread.
        /// </summary>
        public Page TopPage
        {
            get
            {
                var main = Application.Current?.MainPage;
                var page = PopupNavigation.Instance.PopupStack.LastOrDefault()
                    ?? main?.Navigation.ModalStack.LastOrDefault() ?? main;
                return page is NavigationPage navigation ? navigation.CurrentPage : page;
            }
        }

        public T Resolve<T>() => PrismApplicationBase.Current.Container.Resolve<T>();

        public Task<Screen> ShowAsync() => Ui.Invoke(() => Screen.Of(TopPage));

        public async Task TapAsync(int number)
        {
            await Ui.Invoke(() => Item(number).Tap());
            await WaitIdleAsync();
        }

        public async Task TypeAsync(int number, string text)
        {
            await Ui.Invoke(() => Item(number).Type(text));
            await WaitIdleAsync();
        }

        /// <summary>
        /// Pulls down the pull-to-refresh list of the page on top, as the phone's gesture does: the
        /// list begins refreshing, which runs its refresh command.
        /// </summary>
        public async Task PullAsync()
        {
            await Ui.Invoke(() =>
            {
                var list = Screen.Of(TopPage).Lists.FirstOrDefault(l => l.IsPullToRefreshEnabled)
                    ?? throw new InvalidOperationException("This page has no list to pull down.");
                ((IListViewController)list).SendRefreshing();
            });
            await WaitIdleAsync();
        }

        /// <summary>
        /// The phone's back button: what the app hooks for it, else the page's own handling. As on
        /// a phone, the press does not wait for the app's handling, which may wait on a dialog.
        /// </summary>
        public async Task BackAsync()
        {
            await Ui.Invoke((Action)(async () =>
            {
                var handler = Resolve<IPhoneService>().OnBackButtonPress;
                if (handler != null)
                {
                    await handler();
                }
                else
                {
                    TopPage.SendBackButtonPressed();
                }
            }));
            await WaitIdleAsync();
        }

        /// <summary>
        /// Waits until the app has nothing left to do, or at most the given time.
        /// </summary>
        public async Task<bool> WaitIdleAsync(double seconds = 10)
        {
            var watch = Stopwatch.StartNew();
            while (!Ui.IsIdle(TimeSpan.FromMilliseconds(100)))
            {
                if (watch.Elapsed.TotalSeconds > seconds)
                {
                    return false;
                }
                await Task.Delay(20);
            }
            return true;
        }

        /// <summary>
        /// Waits until the condition, read on the UI thread, holds.
        /// </summary>
        public async Task<bool> WaitForAsync(Func<bool> condition, double seconds = 10)
        {
            var watch = Stopwatch.StartNew();
            while (!await Ui.Invoke(condition))
            {
                if (watch.Elapsed.TotalSeconds > seconds)
                {
                    return false;
                }
                await Task.Delay(20);
            }
            return true;
        }

        public void Dispose()
        {
            PageNavigationService.NavigationFailed -= Report;
            Ui.Stop();
        }

        private ScreenItem Item(int number)
        {
            var items = Screen.Of(TopPage).Items;
            if (number < 1 || number > items.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(number), $"The screen has items 1 to {items.Count}.");
            }
            return items[number - 1];
        }

        /// <summary>
        /// Tells a page when it comes on top and when it leaves, as the phone does.
        /// </summary>
        private void TrackShownPage()
        {
            var top = TopPage;
            if (top != shown)
            {
                shown?.SendDisappearing();
                shown = top;
                shown?.SendAppearing();
            }
        }

        private void Report(Exception error)
        {
            Errors.Add(error);
            Message?.Invoke("error: " + error);
        }

        private void Toast(string text)
        {
            Toasts.Add(text);
            Message?.Invoke("toast: " + text);
        }

        /// <summary>
        /// The platform head: registers the services only the platform can give.
        /// </summary>
        private class PlatformInitializer : IPlatformInitializer
        {
            private readonly Phone phone;

            public PlatformInitializer(Phone phone)
            {
                this.phone = phone;
            }

            public void RegisterTypes(IContainerRegistry containerRegistry)
            {
                containerRegistry.RegisterInstance(typeof(IToastService), new ToastService(phone));
                containerRegistry.RegisterInstance(typeof(IDeviceService), new DeviceService());
            }
        }

        private class ToastService : IToastService
        {
            private readonly Phone phone;

            public ToastService(Phone phone)
            {
                this.phone = phone;
            }

            public void Show(string message, params object[] args)
            {
                phone.Toast(args.Length > 0 ? string.Format(message, args) : message);
            }
        }

        /// <summary>
        /// The status bar: the text screen has none, so there is nothing to reset.
        /// </summary>
        private class DeviceService : IDeviceService
        {
            public void ResetStatusBarColor()
            {
            }
        }
    }
}
