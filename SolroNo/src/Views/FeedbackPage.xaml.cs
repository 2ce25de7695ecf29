/*
 * Loads the page's compiled XAML and, on iOS only, scrolls the view down whenever its focus
 * handler runs.
 */
using SolroNo.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace SolroNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeedbackPage : BasePage
    {
        public FeedbackPage()
        {
            InitializeComponent();
        }

        void Handle_Focused(object sender, Xamarin.Forms.FocusEventArgs e)
        {
            if (Device.RuntimePlatform == "iOS")
            {
                // Animated scroll to y = 90; the task is not awaited, so the handler returns
                // before the scroll finishes.
                scrollView.ScrollToAsync(0, 90, true);
            }
        }


    }
}
