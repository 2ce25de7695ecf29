/*
 * Declares one synchronous device call that resets the status bar colour.
 */
namespace SolroNo.Services
{
    public interface IDeviceService
    {
        void ResetStatusBarColor();
    }
}
