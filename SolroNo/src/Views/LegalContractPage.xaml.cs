/*
 * Code-behind for a XAML page derived from BasePage, with its markup compiled at build time.
 */
using SolroNo.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolroNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LegalContractPage : BasePage
    {
        public LegalContractPage()
        {
            // This builds the elements declared in the XAML, so they exist before anything uses
            // them.
            InitializeComponent();
        }
    }
}
