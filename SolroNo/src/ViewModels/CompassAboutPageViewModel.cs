/*
 * View model with no state or commands of its own; it only hands navigation to the base.
 */
using Prism.Navigation;

namespace SolroNo.ViewModels
{
    public class CompassAboutPageViewModel : ViewModelBase
    {
        public CompassAboutPageViewModel(INavigationService navigationService) : base(navigationService)
        {
        }
    }
}
