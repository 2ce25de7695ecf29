/*
 * Lays out a goals grid with three equal-width columns and sizes its rows to fit the goal list of
 * a bound CompletionPageViewModel. When such a view model becomes the binding context, the page
 * listens for its property changes. A change to Goals hands the goal count to the row builder.
 * Columns are set once in the constructor; only the rows change afterwards.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SolroNo.ViewModels;

namespace SolroNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CompletionPage : BasePage
    {
        public CompletionPage()
        {
            InitializeComponent();

            // Three star-sized columns split the width equally, matching the three goals per row
            // that the row count assumes.
            for (var i = 0; i < 3; i++)
            {
                goalsGrid.ColumnDefinitions.Add(new ColumnDefinition
                {
                    Width = GridLength.Star
                });
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            if (BindingContext is CompletionPageViewModel viewModel)
            {
                // Removing the handler before adding it keeps a single subscription when the same
                // view model is bound again, so each Goals change rebuilds rows once.
                viewModel.PropertyChanged -= ViewModel_PropertyChanged;
                viewModel.PropertyChanged += ViewModel_PropertyChanged;
            }
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (BindingContext is CompletionPageViewModel viewModel)
            {
                if (e.PropertyName == nameof(viewModel.Goals))
                {
                    HandleGoalsChanged(viewModel.Goals?.Count);
                }
            }
        }

        void HandleGoalsChanged(int? count)
        {
            // A null Goals list arrives here as a null count and leaves the existing rows as they
            // are rather than clearing them.
            if (count == null)
                return;

            // One 90-unit row per started group of three goals: 7 goals gives Math.Ceiling(7/3.0)
            // = 3 rows. The rows are built anew, so a later Goals change replaces the earlier ones.
            goalsGrid.RowDefinitions.Clear();
            for (var i = 0; i < Math.Ceiling(count.Value/3.0); i++)
            {
                goalsGrid.RowDefinitions.Add(new RowDefinition
                {
                    Height = 90
                });

            }
        }
    }
}
