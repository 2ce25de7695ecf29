/*
 * Shows a popup page whose loader wheel starts spinning when the page appears and stops when it
 * disappears.
 */
using Rg.Plugins.Popup.Pages;

namespace SolroNo.Views
{
    public partial class LoadingPage : PopupPage
    {
        public LoadingPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            loaderWheel.StartRotating();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Stopping here keeps the wheel from rotating after the popup closes.
            loaderWheel.StopRotating();
        }
    }
}
