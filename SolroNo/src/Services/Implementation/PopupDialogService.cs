/*
 * Shows a custom dialog by navigating to "CustomDialogPage" and then waits for that page to report
 * back through a TaskCompletionSource passed in the navigation parameters.
 */
using System.Threading.Tasks;
using Prism.AppModel;
using Prism.Navigation;
using SolroNo.Views;

namespace SolroNo.Services.Implementation
{
    public class PopupDialogService : IPopupDialogService
    {
        private readonly INavigationService navigationService;

        public PopupDialogService(INavigationService navigationService)
        {
            this.navigationService = navigationService;
        }

        public async Task<bool> ConfirmAsync(string title, string message)
        {
            var tcs = new TaskCompletionSource<bool>();

            var parameters = new NavigationParameters
            {
                {"title", title},
                {"message", message},
                {"isYesOrNo", true},
                {"tcs", tcs}
            };

            await navigationService.NavigateAsync("CustomDialogPage", parameters);
            // Completing the navigation only means the page is shown. The answer arrives when the
            // dialog page completes tcs, and if it never does, this await never finishes.
            return await tcs.Task;
        }

        public async Task PromptAsync(string title, string message)
        {
            var tcs = new TaskCompletionSource<bool>();

            // Sends "noCancel" instead of "isYesOrNo". The bool in tcs is ignored, so callers
            // learn only that the prompt was closed.
            var parameters = new NavigationParameters
            {
                {"title", title},
                {"message", message},
                {"noCancel", true},
                {"tcs", tcs}
            };

            await navigationService.NavigateAsync("CustomDialogPage", parameters);
            await tcs.Task;
        }
    }
}
