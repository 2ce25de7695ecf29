/*
 * Declares one call that shows a toast message with any number of additional arguments.
 */
namespace SolroNo.Services
{
    public interface IToastService
    {
        void Show(string message, params object[] args);
    }
}
