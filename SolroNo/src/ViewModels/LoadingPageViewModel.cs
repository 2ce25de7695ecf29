/*
 * Holds no state or commands of its own and only passes the navigation service to ViewModelBase.
 */
using Prism.Navigation;
using SolroNo.Models;
using SolroNo.Services;

namespace SolroNo.ViewModels
{
    public class LoadingPageViewModel : ViewModelBase
    {
        public LoadingPageViewModel(INavigationService navigationService)
            : base(navigationService)
        {
        }
    }
}
