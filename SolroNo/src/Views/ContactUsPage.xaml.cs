/*
 * Code-behind for a BasePage-derived page that only loads its XAML-defined layout.
 */
using SolroNo.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolroNo.Views
{
    public partial class ContactUsPage : BasePage
    {
        public ContactUsPage()
        {
            InitializeComponent();
        }
    }
}
