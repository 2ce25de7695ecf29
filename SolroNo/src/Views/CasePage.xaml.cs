/*
 * Rebuilds the case page's two containers from the view model's current case each time that case
 * changes. Binding-context changes hook the property-change handler, which fills container1 with
 * titled blocks of plain lines and container2 with titled blocks of bulleted lines. Both build
 * every label through one helper that reads fonts and sizes from application resources.
 */
using System.ComponentModel;
using SolroNo.Models;
using SolroNo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolroNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CasePage : BasePage
    {
        public CasePage()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (BindingContext is CasePageViewModel viewModel)
            {
                // Removing before adding keeps the handler attached once, even if the same view
                // model is assigned again.
                viewModel.PropertyChanged -= ViewModel_PropertyChanged;
                viewModel.PropertyChanged += ViewModel_PropertyChanged;
            }
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(CasePageViewModel.CurrentCase))
            {
                // A null case returns early, so the containers keep whatever they showed before.
                if (!(sender is CasePageViewModel viewModel) || viewModel.CurrentCase == null)
                {
                    return;
                }

                ConfigureContainer1(viewModel);
                ConfigureContainer2(viewModel);
            }
        }

        private void ConfigureContainer1(CasePageViewModel viewModel)
        {
            // Clearing first stops repeated case changes from stacking old blocks under new ones.
            container1.Children.Clear();

            foreach (var caseContent in viewModel.CurrentCase.CaseContents1)
            {
                var stackLayout = new StackLayout { Spacing = 0 };

                foreach (var detail in caseContent.Details)
                {
                    stackLayout.Children.Add(CreateLabel(detail, 20, 0, 0, false));
                }

                // Details are added first, so the title goes in at index 0 to appear above them;
                // isSmallerTitle makes it use FontSizeNormal rather than FontSizeMedium.
                stackLayout.Children.Insert(0, CreateLabel(caseContent.Title, 20, 0, 0, true, true));

                container1.Children.Add(stackLayout);
            }
        }

        private void ConfigureContainer2(CasePageViewModel viewModel)
        {
            container2.Children.Clear();

            foreach (var caseContent in viewModel.CurrentCase.CaseContents2)
            {
                var stackLayout = new StackLayout { Spacing = 5 };

                foreach (var detail in caseContent.Details)
                {
                    // Each detail becomes a horizontal row, a bullet then the text, indented 20
                    // and spaced 8 from the row above.
                    var childStackLayout = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Margin = new Thickness(20, 8, 0, 0),
                    };

                    var dotLabel = new Label
                    {
                        Text = "•",
                        TextColor = Color.White,
                    };

                    childStackLayout.Children.Add(dotLabel);
                    childStackLayout.Children.Add(CreateLabel(detail, 20, 0, 0, false));

                    stackLayout.Children.Add(childStackLayout);
                }

                // A bold FontSizeMedium title with a top margin of 10.
                stackLayout.Children.Insert(0, CreateLabel(caseContent.Title, 0, 0, 10, true));

                container2.Children.Add(stackLayout);
            }
        }

        private View CreateLabel(string text, double fontSize, double marginLeft, double marginTop, bool isTitle, bool isSmallerTitle = false)
        {
            var fontName = "Neuzeit-Book";
            // isSmallerTitle overrides isTitle on the next line; the resources must hold doubles
            // or the casts throw.
            var defaultFontSize = isTitle ? (double)Application.Current.Resources["FontSizeMedium"] : (double)Application.Current.Resources["FontSizeSmall"];
            defaultFontSize = isSmallerTitle ? (double)Application.Current.Resources["FontSizeNormal"] : defaultFontSize;

            // The left margin is 5 plus marginLeft, so 0 gives 5; every label gets a bottom margin
            // of 5.
            var label = new Label
            {
                Margin = new Thickness(5 + marginLeft, marginTop, 0, 5),
                TextColor = Color.White,
                FontFamily = (string)(OnPlatform<string>)Application.Current.Resources[fontName],
                Text = text,
                FontSize = defaultFontSize,
                FontAttributes = isTitle ? FontAttributes.Bold : FontAttributes.None,
            };

            return label;
        }
    }
}
