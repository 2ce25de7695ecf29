/*
 * Code-behind for a XAML-defined Xamarin.Forms page on BasePage; it adds no logic of its own.
 */
using SolroNo.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolroNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MaturityStartPage : BasePage
	{
		public MaturityStartPage ()
		{
			// Builds the controls from the compiled XAML, so it must run before they are used.
			InitializeComponent ();
		}
	}
}
