/*
 * A list cell whose views are declared in build-time-compiled XAML and created when the
 * constructor runs.
 */
using SolroNo.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolroNo.ViewCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FavoritesViewCell : ViewCell
    {
        public FavoritesViewCell()
        {
            InitializeComponent();
        }
    }
}
