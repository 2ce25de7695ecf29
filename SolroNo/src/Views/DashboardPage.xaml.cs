using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolroNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashboardPage : BasePage
    {
        public DashboardPage()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            if (BindingContext is ViewModels.DashboardPageViewModel viewModel)
            {
                // Removing the handler before adding it keeps a view model that is set again from
                // getting the handler attached twice, which would run every fade twice.
                viewModel.PropertyChanged -= ViewModel_PropertyChanged;
                viewModel.PropertyChanged += ViewModel_PropertyChanged;
            }
        }

        private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Changes to any other view model property are ignored, so the page reacts only when
            // loading starts or ends.
            if (e.PropertyName == nameof(ViewModels.DashboardPageViewModel.IsLoading))
            {
                if ((sender as ViewModels.DashboardPageViewModel).IsLoading)
                {
                    // page names the page itself, so visibility and opacity here apply to the
                    // whole page.
                    page.IsVisible = false;
                }
                else
                {
                    page.IsVisible = true;
                    // Opacity is reset to zero so that the fade below always runs in full, over
                    // 500 milliseconds, easing out as it ends.
                    page.Opacity = 0;
                    page.FadeTo(1, 500, Easing.CubicOut);
                }
            }
        }
    }
}
