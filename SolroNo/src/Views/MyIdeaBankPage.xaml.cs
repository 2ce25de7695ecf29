/*
 * Code-behind for a XAML page built on BasePage, with no logic of its own.
 */
using SolroNo.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolroNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyIdeaBankPage : BasePage
    {
        public MyIdeaBankPage()
        {
            // Builds this page's elements from its compiled XAML markup.
            InitializeComponent();
        }
    }
}
