/*
 * Defines a BasePage-derived page whose layout comes from its paired XAML markup.
 */
using Xamarin.Forms.Xaml;

namespace SolroNo.Views
{
    public partial class ProfilePage : BasePage
    {
        public ProfilePage()
		{
			// Loads the XAML layout; without this call the page has no content.
			InitializeComponent();
        }
    }
}
