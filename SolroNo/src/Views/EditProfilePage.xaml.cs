/*
 * Page that only loads its compiled XAML layout and adds no behaviour beyond BasePage.
 */
using SolroNo.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace SolroNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditProfilePage : BasePage
    {
        public EditProfilePage()
        {
            InitializeComponent();
        }
    }
}
