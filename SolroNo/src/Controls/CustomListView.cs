using Xamarin.Forms;

namespace SolroNo.Controls
{
    /// <summary>
    /// The app's list view. A subclass can't take CachingStrategy as an attribute, so XAML passes
    /// it to this constructor through x:Arguments.
    /// </summary>
    public class CustomListView : ListView
    {
        public CustomListView(ListViewCachingStrategy cachingStrategy) : base(cachingStrategy)
        {
        }
    }
}
