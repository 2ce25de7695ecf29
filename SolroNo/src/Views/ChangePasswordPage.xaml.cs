/*
 * Code-behind for a XAML-defined page that loads its compiled markup when constructed.
 */
using Xamarin.Forms.Xaml;

namespace SolroNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangePasswordPage : BasePage
    {
        public ChangePasswordPage() : base()
        {
            // Builds the markup's controls; any named XAML elements stay unassigned until this
            // runs.
            InitializeComponent();
        }
    }
}
