using Prism.Navigation;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using System;
using SolroNo.Converters;
using SolroNo.Resources;
using SolroNo.ViewModels;
using Xamarin.Forms;

namespace SolroNo.Views
{
    public partial class MaturityQuizPage : BasePage
    {
        public MaturityQuizPage()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            BackgroundColor = Color.White;
            SetValue(BasePage.CustomBackButtonProperty, Images.IcBackButtonGreen);

            var headerLabel = new Label
            {
                Margin = new Thickness(75, 30, 20, 0),
                FontFamily = GetResource<string>("Neuzeit-BookHeavy"),
                FontSize = GetResource<double>("FontSizeSmall"),
                HorizontalOptions = LayoutOptions.End,
                HorizontalTextAlignment = TextAlignment.End,
                Text = "Measure your company's responsible maturity",
                TextColor = Color.Black
            };
            SetValue(BasePage.HeaderViewProperty, headerLabel);

            var rootGrid = new Grid { RowSpacing = 0 };
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            // Maturity areas
            var areasLayout = new FlexLayout
            {
                Margin = new Thickness(12, 0, 12, 10),
                Padding = new Thickness(8),
                AlignContent = FlexAlignContent.Start,
                AlignItems = FlexAlignItems.Start,
                Wrap = FlexWrap.Wrap
            };
            Grid.SetRow(areasLayout, 0);
            areasLayout.SetBinding(BindableLayout.ItemsSourceProperty, "MaturityAreas");
            BindableLayout.SetItemTemplate(areasLayout, new DataTemplate(LoadMaturityAreaTemplate));

            var areasContainer = new StackLayout();
            areasContainer.Children.Add(areasLayout);
            rootGrid.Children.Add(areasContainer);

            var contentGrid = new Grid();
            Grid.SetRow(contentGrid, 1);

            // Quiz
            var quizLayout = new StackLayout
            {
                Padding = new Thickness(20, 30),
                BackgroundColor = GetResource<Color>("MintGreen")
            };
            quizLayout.SetBinding(VisualElement.IsVisibleProperty, "IsQuizVisible");

            var areaTitle = new Label
            {
                FontFamily = GetResource<string>("Neuzeit-BookHeavy"),
                FontSize = GetResource<double>("FontSizeLarge"),
                TextColor = Color.White
            };
            var areaCountSpan = new Span();
            areaCountSpan.SetBinding(Span.TextProperty, "SelectedMaturity.Count");
            var areaNameSpan = new Span();
            areaNameSpan.SetBinding(Span.TextProperty, "SelectedMaturity.Name");
            var areaTitleText = new FormattedString();
            areaTitleText.Spans.Add(areaCountSpan);
            areaTitleText.Spans.Add(new Span { Text = ". " });
            areaTitleText.Spans.Add(areaNameSpan);
            areaTitle.FormattedText = areaTitleText;
            quizLayout.Children.Add(areaTitle);

            var areaDescription = new Label
            {
                Margin = new Thickness(0, 20, 0, 0),
                FontSize = GetResource<double>("FontSizeSmall"),
                TextColor = Color.White
            };
            areaDescription.SetBinding(Label.TextProperty, "SelectedMaturity.Description");
            quizLayout.Children.Add(areaDescription);

            quizLayout.Children.Add(new BoxView
            {
                Margin = new Thickness(0, 20, -20, 20),
                HeightRequest = 1,
                Color = Color.White
            });

            var question = new Label
            {
                Margin = new Thickness(0, 20, 0, 15),
                FontSize = GetResource<double>("FontSizeSmall"),
                Text = Strings.InMyCompany,
                TextColor = Color.White
            };
            quizLayout.Children.Add(question);

            var questionText = new Label
            {
                FontFamily = GetResource<string>("Neuzeit-BookHeavy"),
                FontSize = GetResource<double>("FontSizeMedium"),
                TextColor = Color.White
            };
            questionText.SetBinding(Label.TextProperty, "Question.Question");
            quizLayout.Children.Add(questionText);

            quizLayout.Children.Add(new Label
            {
                Margin = new Thickness(0, 30, 0, 20),
                FontSize = GetResource<double>("FontSizeMicro"),
                Text = "Choose your answer below:",
                TextColor = Color.White
            });

            var answerGrid = new Grid();
            answerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            answerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var yesButton = new Button { Text = "YES", TextColor = Color.White };
            yesButton.SetBinding(VisualElement.BackgroundColorProperty, "YesColor");
            yesButton.SetBinding(Button.CommandProperty, "YesCommand");
            answerGrid.Children.Add(yesButton);

            var noButton = new Button { Text = "NO", TextColor = Color.White };
            Grid.SetColumn(noButton, 1);
            noButton.SetBinding(VisualElement.BackgroundColorProperty, "NoColor");
            noButton.SetBinding(Button.CommandProperty, "NoCommand");
            answerGrid.Children.Add(noButton);
            quizLayout.Children.Add(answerGrid);

            var backLayout = new StackLayout
            {
                Margin = new Thickness(0, 10, 0, -10),
                Orientation = StackOrientation.Horizontal,
                Spacing = 10
            };
            backLayout.SetBinding(VisualElement.IsVisibleProperty, "IsBackVisible");
            var backTap = new TapGestureRecognizer();
            backTap.SetBinding(TapGestureRecognizer.CommandProperty, "BackCommand");
            backLayout.GestureRecognizers.Add(backTap);

            var backImage = new Image
            {
                HorizontalOptions = LayoutOptions.End,
                Rotation = 180,
                Source = Images.IcChevronRightWhite,
                VerticalOptions = LayoutOptions.Center
            };
            backImage.SetBinding(VisualElement.OpacityProperty, "NextOpacity");
            backLayout.Children.Add(backImage);

            backLayout.Children.Add(new Label
            {
                FontSize = GetResource<double>("FontSizeSmall"),
                Text = "Back",
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center
            });
            quizLayout.Children.Add(backLayout);
            contentGrid.Children.Add(quizLayout);

            // Result
            var resultLayout = new StackLayout();
            resultLayout.SetBinding(VisualElement.IsVisibleProperty, "IsResultVisible");

            var scoreHeader = new StackLayout
            {
                Padding = new Thickness(20, 30, 20, 30),
                BackgroundColor = GetResource<Color>("MintGreen")
            };
            scoreHeader.Children.Add(new Label
            {
                FontFamily = GetResource<string>("Neuzeit-Book"),
                FontSize = GetResource<double>("FontSizeLarge"),
                Text = "Your score!",
                TextColor = Color.White
            });
            scoreHeader.Children.Add(new Label
            {
                Margin = new Thickness(0, 10, 0, 0),
                FontSize = GetResource<double>("FontSizeSmall"),
                Text = "This model is inspired by ESG ratings to give an indication of your company’s maturity.",
                TextColor = Color.White
            });
            scoreHeader.Children.Add(new Label
            {
                Margin = new Thickness(0, 8, 0, 0),
                FontSize = GetResource<double>("FontSizeSmall"),
                Text = "The assessment aims to inspire companies to consider the next steps in creating value on their responsibility journey. You can download and save the results for future reference or to share with your colleagues or peers.",
                TextColor = Color.White
            });
            resultLayout.Children.Add(scoreHeader);

            var legendLayout = new StackLayout
            {
                Margin = new Thickness(20, 10),
                Orientation = StackOrientation.Horizontal,
                Spacing = 10
            };
            legendLayout.Children.Add(new BoxView
            {
                HeightRequest = 3,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 20,
                Color = GetResource<Color>("Orange")
            });
            legendLayout.Children.Add(new Label
            {
                FontSize = GetResource<double>("FontSizeMicro"),
                Text = "You"
            });
            legendLayout.Children.Add(new BoxView
            {
                Margin = new Thickness(10, 0, 0, 0),
                HeightRequest = 3,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 20,
                Color = GetResource<Color>("LightMintGreen")
            });
            legendLayout.Children.Add(new Label
            {
                FontSize = GetResource<double>("FontSizeMicro"),
                Text = "Average"
            });
            resultLayout.Children.Add(legendLayout);

            var chartGrid = new Grid { HeightRequest = 265 };
            chartGrid.Children.Add(new Label
            {
                Margin = new Thickness(0, 0, 0, 10),
                FontSize = GetResource<double>("FontSizeMicro"),
                HorizontalOptions = LayoutOptions.Center,
                Text = "Human rights",
                VerticalOptions = LayoutOptions.End
            });
            chartGrid.Children.Add(new Label
            {
                Margin = new Thickness(0, 0, 15, 60),
                FontSize = GetResource<double>("FontSizeMicro"),
                HorizontalOptions = LayoutOptions.End,
                Text = "Ethical use\nof data",
                VerticalOptions = LayoutOptions.End
            });
            chartGrid.Children.Add(new Label
            {
                Margin = new Thickness(15, 0, 245, 60),
                FontSize = GetResource<double>("FontSizeMicro"),
                HorizontalOptions = LayoutOptions.Start,
                Text = "Bribery\nand corruption",
                VerticalOptions = LayoutOptions.End
            });
            chartGrid.Children.Add(new Label
            {
                Margin = new Thickness(0, 60, 15, 15),
                FontSize = GetResource<double>("FontSizeMicro"),
                HorizontalOptions = LayoutOptions.End,
                Text = "Fair taxes"
            });
            chartGrid.Children.Add(new Label
            {
                Margin = new Thickness(15, 50, 230, 0),
                FontSize = GetResource<double>("FontSizeMicro"),
                Text = "Environment"
            });
            chartGrid.Children.Add(new Label
            {
                Margin = new Thickness(0, 10, 0, 0),
                FontSize = GetResource<double>("FontSizeMicro"),
                HorizontalOptions = LayoutOptions.Center,
                Text = "Purpose"
            });

            var canvas = new SKCanvasView
            {
                Rotation = -90,
                RotationY = 0,
                Scale = 1.25,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            canvas.PaintSurface += OnCanvasViewPaintSurface;
            chartGrid.Children.Add(canvas);
            resultLayout.Children.Add(chartGrid);

            resultLayout.Children.Add(new Image
            {
                Margin = new Thickness(0, 10, 0, 10),
                HorizontalOptions = LayoutOptions.Center,
                Rotation = 90,
                Source = Images.IcAnswerArrow
            });

            var saveLayout = new StackLayout
            {
                Padding = new Thickness(20, 15, 20, 15),
                BackgroundColor = GetResource<Color>("TranslucentMintGreen")
            };

            var saveLabel = new Label
            {
                Margin = new Thickness(0),
                FontFamily = GetResource<string>("Neuzeit-BookHeavy"),
                FontSize = GetResource<double>("FontSizeSmall")
            };
            saveLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ResultSaved", BindingMode.OneWay, new InverseBooleanConverter()));
            var saveText = new FormattedString();
            saveText.Spans.Add(new Span
            {
                Text = "Download or save all the results",
                TextDecorations = TextDecorations.Underline
            });
            saveLabel.FormattedText = saveText;
            var saveTap = new TapGestureRecognizer();
            saveTap.SetBinding(TapGestureRecognizer.CommandProperty, "SaveResultsCommand");
            saveLabel.GestureRecognizers.Add(saveTap);
            saveLayout.Children.Add(saveLabel);

            var savedLabel = new Label
            {
                Margin = new Thickness(0),
                FontFamily = GetResource<string>("Neuzeit-BookHeavy"),
                FontSize = GetResource<double>("FontSizeSmall")
            };
            savedLabel.SetBinding(VisualElement.IsVisibleProperty, "ResultSaved");
            var savedText = new FormattedString();
            savedText.Spans.Add(new Span { Text = "Results saved" });
            savedLabel.FormattedText = savedText;
            saveLayout.Children.Add(savedLabel);
            resultLayout.Children.Add(saveLayout);

            var scoreLayout = new StackLayout { Padding = new Thickness(20, 20, 20, 0) };
            scoreLayout.SetBinding(BindableLayout.ItemsSourceProperty, "MaturityScore");
            BindableLayout.SetItemTemplate(scoreLayout, new DataTemplate(LoadMaturityScoreTemplate));
            resultLayout.Children.Add(scoreLayout);

            var retakeFrame = new Frame
            {
                Margin = new Thickness(0, 0, 0, 20),
                Padding = new Thickness(20, 5),
                BackgroundColor = GetResource<Color>("MintGreen"),
                CornerRadius = 0,
                HasShadow = false,
                HeightRequest = 45
            };
            var retakeTap = new TapGestureRecognizer();
            retakeTap.SetBinding(TapGestureRecognizer.CommandProperty, "RetakeQuizCommand");
            retakeFrame.GestureRecognizers.Add(retakeTap);

            var retakeLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 10
            };
            retakeLayout.Children.Add(new Label
            {
                FontFamily = GetResource<string>("Neuzeit-BookHeavy"),
                FontSize = GetResource<double>("FontSizeSmall"),
                Text = "RETAKE THE MATURITY ASSESSMENT",
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center
            });
            retakeLayout.Children.Add(new Image
            {
                HeightRequest = 12,
                Source = Images.IcChevronRightWhite,
                VerticalOptions = LayoutOptions.Center
            });
            retakeFrame.Content = retakeLayout;
            resultLayout.Children.Add(retakeFrame);

            contentGrid.Children.Add(resultLayout);
            rootGrid.Children.Add(contentGrid);

            var scrollView = new ScrollView { Content = rootGrid };

            ScrollView = scrollView;
            Question = question;
            SkCanvas = canvas;

            ContentView = scrollView;
        }

        private static T GetResource<T>(string key)
        {
            // The cast throws if the key is missing or holds another type.
            return (T)Application.Current.Resources[key];
        }

        public void OnCanvasViewPaintSurface(object sender, SKPaintSurfaceEventArgs e)
        {
            // The cast throws unless BindingContext is a MaturityQuizViewModel, so painting
            // requires the page to be bound to that view model first.
            var Vm = (MaturityQuizViewModel)BindingContext;
            Vm.PaintSurface(sender, e);
        }
    }
}
