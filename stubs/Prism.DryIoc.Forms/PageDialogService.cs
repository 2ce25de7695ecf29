// Stand-in for Prism.Forms' page dialog service, which is not available from the package registry
// here. View models have it injected but never call it (their dialogs go through the app's own
// popup dialog service), so it has no members.
namespace Prism.Services
{
    /// <summary>
    /// The platform alert dialogs; injected, never called.
    /// </summary>
    public interface IPageDialogService
    {
    }

    public class PageDialogService : IPageDialogService
    {
    }
}
