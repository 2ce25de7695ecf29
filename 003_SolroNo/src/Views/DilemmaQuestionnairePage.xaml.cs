using System;
using System.Threading.Tasks;
using SolroNo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolroNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DilemmaQuestionnairePage : BasePage
	{
        public DilemmaQuestionnairePage()
		{
			InitializeComponent();
		}

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (BindingContext is DilemmaQuestionnairePageViewModel viewModel)
            {
                // Removing before adding keeps exactly one handler on a view model, even when the
                // same one is bound again.
                viewModel.PropertyChanged -= ViewModel_PropertyChanged;
                viewModel.PropertyChanged += ViewModel_PropertyChanged;
            }
        }

        /// <summary>
        /// Only a change of the selected dilemma, or a next or results button turning visible,
        /// causes scrolling; hiding a button does nothing.
        /// </summary>
        private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (BindingContext is DilemmaQuestionnairePageViewModel viewModel)
            {
                // While IsScrollDisabled is set, property changes never move either the list or
                // the page.
                if (viewModel.IsScrollDisabled)
                    return;

                switch (e.PropertyName)
                {
                    case nameof(viewModel.SelectedDilemma):
                        // The list is scrolled to put the chosen dilemma at its start, then the
                        // outer page goes back to the top without animation.
                        CollectionView.ScrollTo(viewModel.SelectedDilemma, position: Xamarin.Forms.ScrollToPosition.Start);
                        ScrollView.ScrollToAsync(0, 0, false);
                        break;
                    case nameof(viewModel.IsResultNextButtonVisible):
                        if (viewModel.IsResultNextButtonVisible)
                        {
                            // Queued on the main thread after a 10 ms pause, so the scroll runs
                            // after the button's visibility change has reached the layout;
                            // scrolling at once can stop short of the new button.
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                await Task.Delay(10);
                                await ScrollView.ScrollToAsync(contents, ScrollToPosition.End, false);
                            });
                        }
                        break;
                    case nameof(viewModel.IsNextVisible):
                        if (viewModel.IsNextVisible)
                        {
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                await Task.Delay(10);
                                await ScrollView.ScrollToAsync(contents, ScrollToPosition.End, false);
                            });
                        }
                        break;
                }
            }
        }
    }
}
