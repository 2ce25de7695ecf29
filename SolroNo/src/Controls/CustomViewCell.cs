using Xamarin.Forms;

namespace SolroNo.Controls
{
    /// <summary>
    /// The app's view cell: the root of the card and idea-bank templates. It adds nothing to
    /// ViewCell; its own type lets a platform renderer give these cells their look.
    /// </summary>
    public class CustomViewCell : ViewCell
    {
    }
}
