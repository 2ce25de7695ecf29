using System;
using SolroNo.Converters;
using SolroNo.Effects;
using SolroNo.Resources;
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

        /// <summary>
        /// Builds the visual tree for one case card. The page is kept so the tap command can bind
        /// to the page's view model and resources can be looked up.
        /// </summary>
        private sealed class CaseCardTemplate
        {
            private readonly DilemmaQuestionnairePage page;

            public CaseCardTemplate(DilemmaQuestionnairePage page)
            {
                this.page = page;
            }

            /// <summary>
            /// Each call creates a new tree, so no view is shared between cards. Every binding path
            /// below resolves against the case item set as the card's BindingContext.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var card = new Grid
                {
                    Padding = new Thickness(20, 0, 15, 15)
                };
                card.SetValue(RoundedCornersEffect.CornerRadiusProperty, 8);
                card.SetBinding(VisualElement.BackgroundColorProperty, "Color");
                card.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                card.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var tap = new TapGestureRecognizer();
                // The command is on the page's view model, not on the case item, so the binding
                // reads it through the page as source.
                tap.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.CaseTappedCommand", BindingMode.OneWay, source: page));
                // Path "." passes the whole case item to the command, so the handler knows which
                // case was tapped.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                card.GestureRecognizers.Add(tap);

                var header = new StackLayout();
                Grid.SetRow(header, 0);

                var readMark = new Image
                {
                    Margin = new Thickness(0, 0, 0, 0),
                    HeightRequest = 50,
                    HorizontalOptions = LayoutOptions.Start,
                    Source = Images.MarkAsRead,
                    VerticalOptions = LayoutOptions.Start
                };
                // A hidden image takes no layout space, so unread cards show the goal row at the
                // top of the header.
                readMark.SetBinding(VisualElement.IsVisibleProperty, "IsRead");
                header.Children.Add(readMark);

                var goalRow = new Grid
                {
                    Padding = new Thickness(0, 0, 0, 0),
                    VerticalOptions = LayoutOptions.Start
                };
                // The margin is recomputed from IsRead, so the goal row's position follows whether
                // the read marker is shown.
                goalRow.SetBinding(View.MarginProperty,
                    new Binding("IsRead", BindingMode.OneWay, new CardMarginImageConverter()));
                goalRow.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                goalRow.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                goalRow.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var goalNumberLabel = new Label
                {
                    StyleId = "label1",
                    HorizontalOptions = LayoutOptions.Start,
                    MaxLines = 1,
                    TextColor = Color.White,
                    VerticalOptions = LayoutOptions.Start
                };
                Grid.SetColumn(goalNumberLabel, 0);
                var goalNumberText = new FormattedString();
                // The three spans render as "GOAL <MainGoal> - ", followed by the title in the
                // next column.
                goalNumberText.Spans.Add(new Span { Text = "GOAL " });
                var goalNumberSpan = new Span();
                goalNumberSpan.SetBinding(Span.TextProperty, "MainGoal");
                goalNumberText.Spans.Add(goalNumberSpan);
                goalNumberText.Spans.Add(new Span { Text = " - " });
                goalNumberLabel.FormattedText = goalNumberText;
                goalRow.Children.Add(goalNumberLabel);

                var goalTitleLabel = new Label
                {
                    StyleId = "label2",
                    HorizontalOptions = LayoutOptions.Start,
                    LineBreakMode = LineBreakMode.WordWrap,
                    MaxLines = 5,
                    TextColor = Color.White,
                    VerticalOptions = LayoutOptions.StartAndExpand
                };
                Grid.SetColumn(goalTitleLabel, 1);
                goalTitleLabel.SetBinding(Label.TextProperty, "GoalTitle");
                goalRow.Children.Add(goalTitleLabel);

                var goalIcon = new Image
                {
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 50
                };
                Grid.SetColumn(goalIcon, 2);
                goalIcon.SetBinding(Image.SourceProperty,
                    new Binding("MainGoal", converter: new GoalNumberToNoTextImageConverter()));
                goalRow.Children.Add(goalIcon);

                header.Children.Add(goalRow);
                card.Children.Add(header);

                var details = new StackLayout
                {
                    Margin = new Thickness(0, 15, 30, 30),
                    VerticalOptions = LayoutOptions.Start
                };
                Grid.SetRow(details, 1);

                details.Children.Add(new Label
                {
                    Text = "Case",
                    TextColor = Color.White
                });

                var companyLabel = new Label
                {
                    FontSize = (double)FindResource("FontSizeTitle"),
                    TextColor = Color.White
                };
                companyLabel.SetBinding(Label.TextProperty, "Company");
                details.Children.Add(companyLabel);

                var taglineLabel = new Label
                {
                    Margin = new Thickness(25, 12, 0, 0),
                    FontFamily = (string)FindResource("Neuzeit-Book"),
                    TextColor = Color.White
                };
                taglineLabel.SetBinding(Label.TextProperty, "Tagline");
                details.Children.Add(taglineLabel);

                card.Children.Add(details);

                var chevron = new Image
                {
                    HorizontalOptions = LayoutOptions.End,
                    Source = Images.IcChevronRightWhite,
                    VerticalOptions = LayoutOptions.End
                };
                // The chevron spans both rows and is aligned to the end, so it sits in the card's
                // bottom-right corner over the header and details.
                Grid.SetRow(chevron, 0);
                Grid.SetRowSpan(chevron, 2);
                card.Children.Add(chevron);

                return card;
            }

            /// <summary>
            /// Looks in the page's resources first, then the application's. The application indexer
            /// throws if neither holds the key, so a missing key fails card creation rather than
            /// returning null.
            /// </summary>
            private object FindResource(string key)
            {
                if (page.Resources != null && page.Resources.TryGetValue(key, out var value))
                {
                    return value;
                }

                return Application.Current.Resources[key];
            }
        }
    }
}
