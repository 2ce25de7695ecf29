using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using SolroNo.Converters;
using SolroNo.Models;
using SolroNo.Models.LocalModels;
using SolroNo.Resources;
using SolroNo.Services.PCL;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace SolroNo.Views
{
    public partial class DilemmaQuestionnairePage : BasePage
    {
        public DilemmaQuestionnairePage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The questionnaire views and the feedback view share row 1; IsResultVisible shows exactly
        /// one of them.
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

            var subjectTemplate = new DataTemplate();
            var subjectTemplateLoader = new DilemmaSubjectTemplate
            {
                parentValues = new object[] { subjectTemplate, collectionView, subjectsGrid, rootGrid, this },
                root = this
            };
            ((IDataTemplate)subjectTemplate).LoadTemplate = subjectTemplateLoader.LoadDataTemplate;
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
            var answerTemplate = new DataTemplate();
            var answerTemplateLoader = new DilemmaAnswerTemplate
            {
                parentValues = new object[] { answerTemplate, answersLayout, contentsLayout, scrollView, rootGrid, this },
                root = this
            };
            ((IDataTemplate)answerTemplate).LoadTemplate = answerTemplateLoader.LoadDataTemplate;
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
            var caseTemplate = new DataTemplate();
            var caseTemplateLoader = new CaseTemplate
            {
                parentValues = new object[] { caseTemplate, casesLayout, feedbackLayout, feedbackGrid, feedbackScrollView, rootGrid, this },
                root = this
            };
            ((IDataTemplate)caseTemplate).LoadTemplate = caseTemplateLoader.LoadDataTemplate;
            BindableLayout.SetItemTemplate(casesLayout, caseTemplate);
            feedbackLayout.Children.Add(casesLayout);

            feedbackGrid.Children.Add(feedbackLayout);
            feedbackScrollView.Content = feedbackGrid;
            rootGrid.Children.Add(feedbackScrollView);

            Page = this;
            CollectionView = collectionView;
            ScrollView = scrollView;
            contents = contentsLayout;
            NextFrame = nextFrame;
            NextResultFrame = nextResultFrame;

            ContentView = rootGrid;
        }

        private T FindStaticResource<T>(string key)
        {
            // Page-level resources override application-wide ones with the same key.
            if (Resources.TryGetValue(key, out object value))
                return (T)value;
            // Throws if the key exists in neither dictionary or the value is not a T.
            return (T)Application.Current.Resources[key];
        }
    }
}
