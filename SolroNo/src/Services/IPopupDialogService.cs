/*
 * Declares two asynchronous dialogs. ConfirmAsync yields a bool, and PromptAsync completes without
 * a value.
 */
using System.Threading.Tasks;

namespace SolroNo.Services
{
    public interface IPopupDialogService
    {
        public Task<bool> ConfirmAsync(string title, string message);

        public Task PromptAsync(string title, string message);
    }
}
