/*
 * Code-behind for a page whose constructor only builds its XAML-declared layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolroNo.Views {
    public partial class CreateProfilePage : BasePage {
        public CreateProfilePage() {
            // XAML-named elements stay null until this call has run.
            InitializeComponent();
        }
    }
}
