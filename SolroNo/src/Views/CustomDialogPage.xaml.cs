/*
 * Popup dialog page that loads its XAML layout and ignores back-button presses.
 */
using Rg.Plugins.Popup.Pages;

namespace SolroNo.Views
{
    public partial class CustomDialogPage : PopupPage
    {
        public CustomDialogPage()
        {
            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the popup's default back-button
            // handling does not run.
            return true;
        }
    }
}
