/*
 * Builds the questionnaire screen entirely in code and binds it by property name to a
 * DilemmaQuestionnairePageViewModel, which supplies the subjects, answers, next texts, commands
 * and cases. The constructor builds the view tree once and keeps the subject list, the question
 * scroll view and its content layout in fields. Once a view model becomes the BindingContext, its
 * property changes drive scrolling through those fields, unless it reports IsScrollDisabled. Three
 * nested template classes build the views for subject tabs, answers and case cards. Each keeps the
 * page so that its taps can reach commands on the page's BindingContext and its styling can use
 * the page's resources.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using SolroNo.Converters;
using SolroNo.Effects;
using SolroNo.Models;
using SolroNo.Resources;
using SolroNo.ViewModels;
using Xamarin.Forms;

namespace SolroNo.Views
{
    /// <summary>
    /// Builds its UI in code (there is no XAML): a row of dilemma subjects, the selected subject's
    /// answers, and the feedback with cases once every subject is done.
    /// </summary>
    public partial class DilemmaQuestionnairePage : BasePage
    {
        /// <summary>
        /// Assigned only at the end of InitializeComponent. The handler is attached after
        /// construction, so these are already set whenever ViewModel_PropertyChanged reads them.
        /// </summary>
        private CollectionView CollectionView;
        private ScrollView ScrollView;
        private StackLayout contents;

        public DilemmaQuestionnairePage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs each time BindingContext is assigned. Only a DilemmaQuestionnairePageViewModel gets
        /// the scroll handler; any other context leaves the page without scroll behaviour.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (BindingContext is DilemmaQuestionnairePageViewModel viewModel)
            {
                // Removing before adding means a second assignment of the same view model still
                // leaves one subscription, so each change scrolls once rather than twice.
                viewModel.PropertyChanged -= ViewModel_PropertyChanged;
                viewModel.PropertyChanged += ViewModel_PropertyChanged;
            }
        }

        private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (BindingContext is DilemmaQuestionnairePageViewModel viewModel)
            {
                // While the view model sets this flag, every property change is ignored, including
                // a change to SelectedDilemma, so the page keeps its current scroll positions.
                if (viewModel.IsScrollDisabled)
                    return;

                switch (e.PropertyName)
                {
                    // A newly selected subject moves its tab to the start of the horizontal list.
                    // The question area jumps to the top without animation, so the new subject's
                    // name and description are what shows first.
                    case nameof(viewModel.SelectedDilemma):
                        CollectionView.ScrollTo(viewModel.SelectedDilemma, position: Xamarin.Forms.ScrollToPosition.Start);
                        ScrollView.ScrollToAsync(0, 0, false);
                        break;
                    // Only the change to true scrolls; hiding the feedback button changes nothing.
                    // The scroll is posted to the main thread and waits 10 ms, so it runs after
                    // this handler returns instead of inside the property notification. Scrolling
                    // to the end of the content layout brings the newly shown button into view.
                    case nameof(viewModel.IsResultNextButtonVisible):
                        if (viewModel.IsResultNextButtonVisible)
                        {
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                await Task.Delay(10);
                                await ScrollView.ScrollToAsync(contents, ScrollToPosition.End, false);
                            });
                        }
                        break;
                    // Same deferred scroll-to-end as the feedback button, so the next-dilemma
                    // button and its label come into view. A change to false leaves the position
                    // alone.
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

        /// <summary>
        /// Builds the view once, with a header set through BasePage.HeaderViewProperty and a
        /// two-row grid. Row 0 holds the subject tabs and row 1 holds two scroll views stacked in
        /// the same cell: the question view and the feedback view. The question view, the tabs and
        /// the header bind IsResultVisible through InverseBooleanConverter, while the feedback view
        /// binds it directly, so exactly one of the two row-1 views shows at a time. Tab taps write
        /// TappedDilemma, while scrolling follows SelectedDilemma. The next and feedback commands
        /// are bound through this page's BindingContext.
        /// </summary>
        private void InitializeComponent()
        {
            BackgroundColor = Color.White;
            SetValue(BasePage.CustomBackButtonProperty, Images.IcBackButtonMaroon);

            var headerLabel = new Label
            {
                Margin = new Thickness(60, 30, 20, 0),
                FontFamily = FindStaticResource<string>("Neuzeit-BookHeavy"),
                FontSize = FindStaticResource<double>("FontSizeSmall"),
                HorizontalOptions = LayoutOptions.End,
                HorizontalTextAlignment = TextAlignment.End,
                Text = "Six Business Responsibility Dilemmas",
                TextColor = Color.Black
            };
            headerLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsResultVisible", BindingMode.OneWay, new InverseBooleanConverter()));
            SetValue(BasePage.HeaderViewProperty, headerLabel);

            var rootGrid = new Grid { RowSpacing = 0 };
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

            // Horizontal list of dilemma subjects
            var subjectsGrid = new Grid
            {
                HeightRequest = 63,
                VerticalOptions = LayoutOptions.Start
            };
            subjectsGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsResultVisible", BindingMode.OneWay, new InverseBooleanConverter()));

            var collectionView = new CollectionView
            {
                Margin = new Thickness(20, 10),
                BackgroundColor = Color.White,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                SelectionMode = SelectionMode.Single,
                VerticalOptions = LayoutOptions.Start,
                ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal)
            };
            collectionView.SetBinding(ItemsView.ItemsSourceProperty, "DilemmaSubjects");
            collectionView.SetBinding(SelectableItemsView.SelectedItemProperty, "TappedDilemma");

            var subjectTemplateLoader = new DilemmaSubjectTemplate(this);
            var subjectTemplate = new DataTemplate(subjectTemplateLoader.LoadDataTemplate);
            collectionView.ItemTemplate = subjectTemplate;

            subjectsGrid.Children.Add(collectionView);
            rootGrid.Children.Add(subjectsGrid);

            // Dilemma contents
            var scrollView = new ScrollView { Margin = new Thickness(0, 10, 0, 0) };
            Grid.SetRow(scrollView, 1);
            scrollView.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsResultVisible", BindingMode.OneWay, new InverseBooleanConverter()));

            var contentsLayout = new StackLayout
            {
                Padding = new Thickness(20, 30),
                BackgroundColor = FindStaticResource<Color>("LightMaroon"),
                Spacing = 15
            };

            var nameLabel = new Label
            {
                FontFamily = FindStaticResource<string>("Neuzeit-BookHeavy"),
                FontSize = FindStaticResource<double>("FontSizeLarge"),
                TextColor = Color.White
            };
            nameLabel.SetBinding(Label.TextProperty, "SelectedDilemma.Name");
            contentsLayout.Children.Add(nameLabel);

            contentsLayout.Children.Add(new Label
            {
                FontFamily = FindStaticResource<string>("Neuzeit-BookHeavy"),
                FontSize = FindStaticResource<double>("FontSizeSmall"),
                Text = "The Dilemma",
                TextColor = Color.White
            });

            var descriptionLabel = new Label
            {
                FontSize = FindStaticResource<double>("FontSizeSmall"),
                LineHeight = 1.5,
                TextColor = Color.White
            };
            descriptionLabel.SetBinding(Label.TextProperty, "SelectedDilemma.Description");
            contentsLayout.Children.Add(descriptionLabel);

            contentsLayout.Children.Add(new BoxView
            {
                Margin = new Thickness(0, 0, -20, 0),
                HeightRequest = 1,
                Color = Color.White
            });

            contentsLayout.Children.Add(new Label
            {
                FontSize = FindStaticResource<double>("FontSizeSmall"),
                LineHeight = 1.5,
                Text = "Question:",
                TextColor = Color.White
            });

            contentsLayout.Children.Add(new Label
            {
                FontSize = FindStaticResource<double>("FontSizeMedium"),
                Text = "What do you do?",
                TextColor = Color.White
            });

            contentsLayout.Children.Add(new Label
            {
                Margin = new Thickness(0, 15, 0, 0),
                FontSize = FindStaticResource<double>("FontSizeSmall"),
                Text = "Choose your answer below:",
                TextColor = Color.White
            });

            var answersLayout = new StackLayout { Spacing = 12 };
            answersLayout.SetBinding(BindableLayout.ItemsSourceProperty, "Dilemmas");
            var answerTemplateLoader = new DilemmaAnswerTemplate(this);
            var answerTemplate = new DataTemplate(answerTemplateLoader.LoadDataTemplate);
            BindableLayout.SetItemTemplate(answersLayout, answerTemplate);
            contentsLayout.Children.Add(answersLayout);

            var nextLabel = new Label
            {
                Margin = new Thickness(0, 20, 0, 0),
                FontSize = FindStaticResource<double>("FontSizeNormal"),
                TextColor = Color.White
            };
            nextLabel.SetBinding(VisualElement.IsVisibleProperty, "IsNextVisible");
            nextLabel.SetBinding(Label.TextProperty, "NextText");
            contentsLayout.Children.Add(nextLabel);

            var resultNextLabel = new Label
            {
                Margin = new Thickness(0, 20, 0, 0),
                FontSize = FindStaticResource<double>("FontSizeNormal"),
                TextColor = Color.White
            };
            resultNextLabel.SetBinding(VisualElement.IsVisibleProperty, "IsResultNextButtonVisible");
            resultNextLabel.SetBinding(Label.TextProperty, "NextText");
            contentsLayout.Children.Add(resultNextLabel);

            // Button to the next dilemma
            var nextFrame = new Frame
            {
                Margin = new Thickness(-50, 0, 0, 0),
                Padding = new Thickness(10, 10, 15, 6),
                BackgroundColor = Color.Black,
                CornerRadius = 26,
                HasShadow = false,
                HeightRequest = 35,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start
            };
            nextFrame.SetBinding(VisualElement.IsVisibleProperty, "IsNextVisible");
            var nextTap = new TapGestureRecognizer();
            nextTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.NextCommand", source: this));
            nextFrame.GestureRecognizers.Add(nextTap);

            var nextButtonLayout = new StackLayout
            {
                Margin = new Thickness(40, 0, 0, 0),
                HorizontalOptions = LayoutOptions.End,
                Orientation = StackOrientation.Horizontal,
                Spacing = 12,
                VerticalOptions = LayoutOptions.Center
            };
            var nextDilemmaLabel = new Label
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center
            };
            nextDilemmaLabel.SetBinding(Label.TextProperty, "NextDilemma.Name");
            nextButtonLayout.Children.Add(nextDilemmaLabel);
            nextButtonLayout.Children.Add(new Image
            {
                HeightRequest = 24,
                Source = Images.IcChevronRightWhite,
                VerticalOptions = LayoutOptions.Center
            });
            nextFrame.Content = nextButtonLayout;
            contentsLayout.Children.Add(nextFrame);

            // Button to the feedback
            var nextResultFrame = new Frame
            {
                Margin = new Thickness(-50, 0, 0, 0),
                Padding = new Thickness(10, 10, 15, 6),
                BackgroundColor = Color.Black,
                CornerRadius = 26,
                HasShadow = false,
                HeightRequest = 35,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start
            };
            nextResultFrame.SetBinding(VisualElement.IsVisibleProperty, "IsResultNextButtonVisible");
            var feedbackTap = new TapGestureRecognizer();
            feedbackTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.GoToFeedbackCommand", source: this));
            nextResultFrame.GestureRecognizers.Add(feedbackTap);

            var feedbackButtonLayout = new StackLayout
            {
                Margin = new Thickness(40, 0, 0, 0),
                HorizontalOptions = LayoutOptions.End,
                Orientation = StackOrientation.Horizontal,
                Spacing = 12,
                VerticalOptions = LayoutOptions.Center
            };
            feedbackButtonLayout.Children.Add(new Label
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                Text = "See the feedback",
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center
            });
            feedbackButtonLayout.Children.Add(new Image
            {
                HeightRequest = 24,
                Source = Images.IcChevronRightWhite,
                VerticalOptions = LayoutOptions.Center
            });
            nextResultFrame.Content = feedbackButtonLayout;
            contentsLayout.Children.Add(nextResultFrame);

            scrollView.Content = contentsLayout;
            rootGrid.Children.Add(scrollView);

            // Feedback with cases
            var feedbackScrollView = new ScrollView();
            Grid.SetRow(feedbackScrollView, 1);
            feedbackScrollView.SetBinding(VisualElement.IsVisibleProperty, "IsResultVisible");

            var feedbackGrid = new Grid();
            feedbackGrid.SetBinding(VisualElement.IsVisibleProperty, "IsResultVisible");

            var feedbackLayout = new StackLayout { Padding = new Thickness(30) };
            feedbackLayout.Children.Add(new Label
            {
                Margin = new Thickness(0, 0, 0, 10),
                FontSize = FindStaticResource<double>("FontSizeLarge"),
                Text = "Feedback"
            });
            feedbackLayout.Children.Add(new Label
            {
                FontSize = FindStaticResource<double>("FontSizeSmall"),
                Text = "Excellent job, you have now completed all the dilemmas. Hopefully, this has inspired you to reflect on your decision- making and the different opportunities for creating long- term value. For more inspiration, explore the cases below about how different companies have used the UN Global Goals to create long-term societal value in a profitable way."
            });

            var casesLayout = new StackLayout
            {
                Margin = new Thickness(0, 15, 0, 0),
                Spacing = 15
            };
            casesLayout.SetBinding(BindableLayout.ItemsSourceProperty, "CaseList");
            var caseTemplateLoader = new CaseCardTemplate(this);
            var caseTemplate = new DataTemplate(caseTemplateLoader.LoadDataTemplate);
            BindableLayout.SetItemTemplate(casesLayout, caseTemplate);
            feedbackLayout.Children.Add(casesLayout);

            feedbackGrid.Children.Add(feedbackLayout);
            feedbackScrollView.Content = feedbackGrid;
            rootGrid.Children.Add(feedbackScrollView);

            CollectionView = collectionView;
            ScrollView = scrollView;
            contents = contentsLayout;

            ContentView = rootGrid;
        }

        /// <summary>
        /// Looks in the page's own dictionary first and casts that value directly. Only values from
        /// the application dictionary are unwrapped from OnPlatform&lt;T&gt;, through its implicit
        /// conversion; a plain object cast would not apply that conversion. For example,
        /// "FontSizeSmall" found only at application level returns the application's double
        /// unchanged.
        /// </summary>
        private T FindStaticResource<T>(string key)
        {
            if (Resources.TryGetValue(key, out object value))
                return (T)value;
            // Throws if the key exists in neither dictionary or the value is not a T. Fonts are
            // OnPlatform<string> there, and give their value for this platform.
            value = Application.Current.Resources[key];
            return value is OnPlatform<T> onPlatform ? (T)onPlatform : (T)value;
        }

        /// <summary>
        /// Builds one case card for the feedback list. Its BindingContext is a case item exposing
        /// Color, IsRead, MainGoal, GoalTitle, Company and Tagline.
        /// </summary>
        private sealed class CaseCardTemplate
        {
            private readonly DilemmaQuestionnairePage page;

            public CaseCardTemplate(DilemmaQuestionnairePage page)
            {
                this.page = page;
            }

            /// <summary>
            /// Called by the DataTemplate once for each case the bindable layout shows. Each call
            /// creates a fresh, unshared view tree.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var card = new Grid
                {
                    Padding = new Thickness(20, 0, 15, 15)
                };
                card.SetValue(RoundedCornersEffect.CornerRadiusProperty, 8);
                // The card background is the case's own Color rather than a page colour.
                card.SetBinding(VisualElement.BackgroundColorProperty, "Color");
                card.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                card.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var tap = new TapGestureRecognizer();
                // With source set to the page, the command path resolves on the page's
                // BindingContext (the view model), not on the case item the card is bound to.
                tap.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.CaseTappedCommand", BindingMode.OneWay, source: page));
                // The path "." passes the whole case item as the command parameter, so
                // CaseTappedCommand receives the tapped case.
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
                // The read mark sits above the goal row in the header stack. The goal row's margin
                // is bound to IsRead through a converter, so its offset can change when the mark
                // appears.
                readMark.SetBinding(VisualElement.IsVisibleProperty, "IsRead");
                header.Children.Add(readMark);

                var goalRow = new Grid
                {
                    Padding = new Thickness(0, 0, 0, 0),
                    VerticalOptions = LayoutOptions.Start
                };
                goalRow.SetBinding(View.MarginProperty,
                    new Binding("IsRead", BindingMode.OneWay, new CardMarginImageConverter()));
                // The three columns are Auto, Star and Auto: the goal number and the icon take
                // their natural widths and the title fills the rest. With MaxLines 1 on the number
                // and 5 on the title, only the title wraps.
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
                // The label reads "GOAL ", then MainGoal, then " - ". For example, MainGoal 7
                // shows "GOAL 7 - " before the title in the next column.
                var goalNumberText = new FormattedString();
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
                // The same MainGoal value that supplies the number text also picks the icon,
                // through GoalNumberToNoTextImageConverter.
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
                // Spanning both rows with End alignment places the chevron at the card's bottom
                // right, overlapping the details area.
                Grid.SetRow(chevron, 0);
                Grid.SetRowSpan(chevron, 2);
                card.Children.Add(chevron);

                return card;
            }

            /// <summary>
            /// Looks in the page's resources first, then the application's. The application indexer
            /// throws if neither holds the key, so a missing key fails card creation rather than
            /// returning null. A font (OnPlatform&lt;string&gt;) comes back as this platform's string.
            /// </summary>
            private object FindResource(string key)
            {
                // The null check lets a page without its own dictionary fall through to the
                // application lookup.
                if (page.Resources != null && page.Resources.TryGetValue(key, out var value))
                {
                    return value;
                }

                value = Application.Current.Resources[key];
                return value is OnPlatform<string> font ? (string)font : value;
            }
        }

        /// <summary>
        /// Builds one tab of the subject row: the subject's Name on a rounded frame in the
        /// subject's Color (grey, or maroon for the selected one), with a check mark once the
        /// subject is completed.
        /// </summary>
        private sealed class DilemmaSubjectTemplate
        {
            private readonly DilemmaQuestionnairePage page;

            public DilemmaSubjectTemplate(DilemmaQuestionnairePage page)
            {
                this.page = page;
            }

            /// <summary>
            /// Called once for each subject item the CollectionView needs. The item supplies Color,
            /// Name and IsCompleted.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var tab = new Grid
                {
                    Margin = new Thickness(3, 0),
                    BackgroundColor = Color.White,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Start
                };

                // The frame plus its top margin fills the 43 units the subject row leaves for items.
                var frame = new Frame
                {
                    Margin = new Thickness(5, 8, 5, 0),
                    Padding = new Thickness(15, 0),
                    CornerRadius = 18,
                    HasShadow = false,
                    HeightRequest = 35,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Start
                };
                frame.SetBinding(VisualElement.BackgroundColorProperty, "Color");

                var nameLabel = new Label
                {
                    FontSize = page.FindStaticResource<double>("FontSizeSmall"),
                    TextColor = Color.White,
                    VerticalOptions = LayoutOptions.Center
                };
                nameLabel.SetBinding(Label.TextProperty, "Name");
                frame.Content = nameLabel;
                tab.Children.Add(frame);

                // The check mark shares the tab grid's single cell with the frame. A left margin
                // of 25 and Start alignment lay it over the frame's top-left area instead of
                // beside it.
                var check = new Image
                {
                    Margin = new Thickness(25, 0, 0, 0),
                    HorizontalOptions = LayoutOptions.Start,
                    Source = Images.IcStepsCheck,
                    VerticalOptions = LayoutOptions.Start
                };
                check.SetBinding(VisualElement.IsVisibleProperty, "IsCompleted");
                tab.Children.Add(check);

                return tab;
            }
        }

        /// <summary>
        /// Builds one answer of the selected subject. A tap passes the answer to the view model's
        /// DilemmaTappedCommand; IsChecked picks the frame colour and the text's font and colour.
        /// </summary>
        private sealed class DilemmaAnswerTemplate
        {
            private readonly DilemmaQuestionnairePage page;

            public DilemmaAnswerTemplate(DilemmaQuestionnairePage page)
            {
                this.page = page;
            }

            /// <summary>
            /// The answers are built through BindableLayout, which creates one of these views per
            /// item in Dilemmas, all at once and without virtualization.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var frame = new Frame
                {
                    Padding = new Thickness(10, 12),
                    CornerRadius = 5,
                    HasShadow = false
                };
                frame.SetBinding(VisualElement.BackgroundColorProperty,
                    new Binding("IsChecked", BindingMode.OneWay, new DilemmaBackgroundColorConverter()));

                var tap = new TapGestureRecognizer();
                tap.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.DilemmaTappedCommand", BindingMode.OneWay, source: page));
                // The path "." passes the answer item itself, so DilemmaTappedCommand knows which
                // answer was chosen.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                frame.GestureRecognizers.Add(tap);

                var descriptionLabel = new Label
                {
                    FontSize = page.FindStaticResource<double>("FontSizeXSmall")
                };
                // All three IsChecked converters read the same bound flag. The background, font
                // and text colour therefore change together when the view model updates IsChecked.
                descriptionLabel.SetBinding(Label.FontFamilyProperty,
                    new Binding("IsChecked", BindingMode.OneWay, new DilemmaToFontConverter()));
                descriptionLabel.SetBinding(Label.TextProperty, "Description");
                descriptionLabel.SetBinding(Label.TextColorProperty,
                    new Binding("IsChecked", BindingMode.OneWay, new SelectedDilemmaToTextColorConverter()));
                frame.Content = descriptionLabel;

                return frame;
            }
        }
    }
}
