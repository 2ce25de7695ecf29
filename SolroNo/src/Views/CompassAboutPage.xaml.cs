/*
 * Code-behind for a XAML page, compiled at build time, that derives from BasePage.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolroNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CompassAboutPage : BasePage
    {
        public CompassAboutPage()
        {
			// Builds the XAML layout; named elements stay null until this call runs.
			InitializeComponent();
		}
	}
}
