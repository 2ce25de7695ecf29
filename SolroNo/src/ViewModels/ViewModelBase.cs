/*
 * Serves as a base view model for Prism pages. It holds the navigation service, a change-notifying
 * title, and back and about-page commands. Helpers show a loading page while an async task runs.
 * While the page is the navigation target, it listens to the phone service's back-button event,
 * and it unsubscribes on leaving or on destroy.
 */
using System;
using System.Threading.Tasks;
using Prism;
using Prism.Commands;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Navigation;
using SolroNo.Services;
using Xamarin.Forms;

namespace SolroNo.ViewModels
{
    public class ViewModelBase : BindableBase, INavigationAware, IDestructible
    {
        protected INavigationService NavigationService { get; private set; }

        private IPhoneService _phoneService;
        /// <summary>
        /// The phone service is resolved from the application container on first access and cached,
        /// so constructors only need the navigation service.
        /// </summary>
        private IPhoneService PhoneService => 
            _phoneService ?? (_phoneService = PrismApplicationBase.Current.Container.Resolve<IPhoneService>());

        private string _title;
        public string Title
        {
            get => _title;
            set
            {
                // Ordinal comparison means an equal title raises no change notification, while a
                // title differing only in case does.
                if (string.Equals(_title, value, StringComparison.Ordinal)) {
                    return;
                }
                _title = value;
                RaisePropertyChanged();
            }
        }

        private DelegateCommand _goBackCommand;
        public DelegateCommand GoBackCommand
        {
            get => _goBackCommand;
            set
            {
                if (Equals(_goBackCommand, value)) {
                    return;
                }
                _goBackCommand = value;
                RaisePropertyChanged();
            }
        }
        
        private DelegateCommand _goToAboutPageCommand;
        public DelegateCommand GoToAboutPageCommand
        {
            get => _goToAboutPageCommand;
            set
            {
                if (Equals(_goToAboutPageCommand, value)) {
                    return;
                }
                _goToAboutPageCommand = value;
                RaisePropertyChanged();
            }
        }

        public ViewModelBase(
            INavigationService navigationService
            )
        {
            NavigationService = navigationService;
            GoBackCommand = new DelegateCommand(GoBack);
            GoToAboutPageCommand = new DelegateCommand(GoToAboutPage);
        }
        
        /// <summary>
        /// Builds parameters fluently, since each Add returns the same builder; Build hands out the
        /// same instance rather than a copy.
        /// </summary>
        protected class ParameterBuilder
        {
            readonly INavigationParameters parameter = new NavigationParameters();
              
            public INavigationParameters Build() => parameter;
            
            public ParameterBuilder Add(string key, object value){
                parameter.Add(key, value);
                return this;
            }

        }

        protected virtual async void GoBack() 
        {
            // IsActive acts as a re-entry guard, so a second tap while GoBackAsync is still
            // pending returns at once.
            if (GoBackCommand.IsActive) {
                return;
            }
            try
            {
                GoBackCommand.IsActive = true;
                await NavigationService.GoBackAsync();
            }
            finally
            {
                // This resets in finally, so the command is usable again even if navigation
                // throws.
                GoBackCommand.IsActive = false;
            }
        }
        
        private async void GoToAboutPage() 
        {
            // This uses the same re-entry guard as GoBack, which keeps repeated taps from stacking
            // several about pages.
            if (GoToAboutPageCommand.IsActive) {
                return;
            }
            try
            {
                GoToAboutPageCommand.IsActive = true;
                await NavigationService.NavigateAsync("CompassAboutPage");
            }
            finally
            {
                GoToAboutPageCommand.IsActive = false;
            }
        }

        protected Task ShowLoader()
        {
            return NavigationService.NavigateAsync("LoadingPage");
        }
        
        protected Task HideLoader()
        {
            // This clears the popup stack with no parameters and with animation, and it is paired
            // with ShowLoader by RespondWithLoader.
            return NavigationService.ClearPopupStackAsync(null, true);
        }

        public virtual void OnNavigatedFrom(INavigationParameters parameters)
        {
            PhoneService.OnBackButtonPress -= OnBackButtonPress;
        }

        public virtual void OnNavigatedTo(INavigationParameters parameters)
        {
            // Removing the handler before adding it keeps repeated OnNavigatedTo calls from
            // subscribing twice, which would run the handler twice per press.
            PhoneService.OnBackButtonPress -= OnBackButtonPress;
            PhoneService.OnBackButtonPress += OnBackButtonPress;
        }

        public virtual void OnNavigatingTo(INavigationParameters parameters)
        {

        }

        public virtual void Destroy()
        {
            PhoneService.OnBackButtonPress -= OnBackButtonPress;
        }

        protected virtual async Task<bool> OnBackButtonPress()
        {
            NavigationService.GetNavigationUriPath();

            // With one page on the main page's stack there is nothing to pop, so it returns true;
            // otherwise it navigates back and returns false.
            if (Application.Current.MainPage.Navigation.NavigationStack.Count == 1)
            {
                return true;
            }
            await NavigationService.GoBackAsync();
            return false;
        }
        
        protected async Task<T> RespondWithLoader<T>(Func<Task<T>> task)
        {
            try
            {
                // HideLoader runs in finally, so the loader is dismissed whether the task returns,
                // throws or ShowLoader itself fails; the task's exception still reaches the
                // caller.
                await ShowLoader();
                return await task();
            }
            finally
            {
                await HideLoader();
            }
        }
    }
}
