/*
 * Builds a quiz page entirely in code and draws a hexagonal radar chart of six scores with
 * SkiaSharp. InitializeComponent constructs the view tree, binds it to a MaturityQuizPageViewModel
 * by property names, and keeps the scroll view, question label and canvas in fields. When the
 * binding context changes, the page listens to the view model's PropertyChanged. Scroll requests
 * move the scroll view, and a change of IsResultVisible invalidates the canvas, which raises
 * PaintSurface and redraws the chart from Score and Average. Item templates for the area list and
 * the per-area results are built by factory methods that run once per bound item.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Prism.Ioc;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using SolroNo.Converters;
using SolroNo.Resources;
using SolroNo.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolroNo.Views
{
    /// <summary>
    /// Builds its UI in code (there is no XAML): the maturity areas, the yes/no quiz, and the
    /// results with a radar chart of the user's and the average scores.
    /// </summary>
    public partial class MaturityQuizPage : BasePage
    {
        /// <summary>
        /// Assigned at the end of InitializeComponent. The property-change handler uses ScrollView
        /// and Question to scroll, and InitializeChart uses SkCanvas to request a repaint.
        /// </summary>
        private ScrollView ScrollView;
        private Label Question;
        private SKCanvasView SkCanvas;

        public MaturityQuizPage()
        {
            // Builds the whole view tree and fills the three fields; no XAML is loaded, and the
            // method of this name is defined in this class.
            InitializeComponent();
        }

        private void InitializeChart()
        {
            // Only marks the surface for redrawing; the drawing itself happens later in
            // OnCanvasViewPaintSurface, when the platform raises PaintSurface.
            SkCanvas.InvalidateSurface();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            if (BindingContext is MaturityQuizPageViewModel viewModel)
            {
                // Removing before adding keeps a single subscription when the same view model is
                // set again; removing a handler that was never added has no effect.
                viewModel.PropertyChanged -= ViewModel_PropertyChanged;
                viewModel.PropertyChanged += ViewModel_PropertyChanged;
            }
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (BindingContext is MaturityQuizPageViewModel viewModel)
            {
                // Property names are matched with nameof, so renaming those view model properties
                // keeps these cases in step at compile time.
                switch (e.PropertyName)
                {
                    case nameof(viewModel.ScrollUp):
                        // ScrollToAsync is not awaited, so the handler returns before scrolling
                        // ends; animation is off in both scroll cases.
                        ScrollView.ScrollToAsync(0, 0, false);
                        break;
                    case nameof(viewModel.ScrollToQuestions):
                        ScrollView.ScrollToAsync(Question, ScrollToPosition.MakeVisible, false);
                        break;
                    case nameof(viewModel.IsResultVisible):
                        // Redraws when the results are shown or hidden, so the chart reflects the
                        // Score and Average values current at that moment.
                        InitializeChart();
                        break;
                }
            }
        }

        private void OnCanvasViewPaintSurface(object sender, SKPaintSurfaceEventArgs e)
        {
            if (BindingContext is MaturityQuizPageViewModel viewModel)
            {
                // With no scores nothing is drawn and the canvas is not cleared. Score and Average
                // are read at indexes 0 to 5, so each needs at least six entries.
                if (viewModel.Score.Any() == false)
                    return;

                var strokeWidth = 1.5f;
                var gridColor = SKColors.DarkGray;
                var averageColor = SKColor.FromHsl(163, 35, 90);
                var scoreColor = SKColor.FromHsl(30, 75, 52);
                // Ring k (0 to 5) has a radius of 30 + k * unitValue pixels. At density 2,
                // unitValue is 23, so the rings sit at 30, 53, 76, 99, 122 and 145 pixels, and a
                // value of 3 lands on the 99-pixel ring.
                var radius = 30d;
                var innerRadius = radius;
                var totalStrokes = 6;
                var strokeValue = 11.5;
                // The surface is measured in device pixels, so the ring spacing is scaled by
                // display density; the inner radius of 30 is not.
                var unitValue = strokeValue * DeviceDisplay.MainDisplayInfo.Density;
                // The center is the paint surface's own, in its pixels, wherever the view sits in its
                // parent.
                var center = (x: e.Info.Width / 2d, y: e.Info.Height / 2d);
                var canvas = e.Surface.Canvas;
                canvas.Clear();

                var paintStroke = new SKPaint
                {
                    Style = SKPaintStyle.Stroke,
                    Color = SKColors.Transparent,
                    StrokeWidth = strokeWidth,
                    IsAntialias = true
                };

                var polygonStroke = new SKPath();
                var polygonCoordinatesStroke = new(double x, double y)[6];

                for (int i = 0; i < totalStrokes; i++)
                {
                    for (int s = 0; s < 6; s++)
                    {
                        // Vertex s sits s * 60 degrees from the positive x axis. Because Skia's y
                        // axis points down, the vertices run clockwise, and the view's -90
                        // rotation turns vertex 0 to point up.
                        polygonCoordinatesStroke[s] = (center.x + radius * Math.Cos(s * 60 * Math.PI / 180), center.y + radius * Math.Sin(s * 60 * Math.PI / 180));
                    }

                    // One path collects all six rings. Each ring starts with MoveTo at vertex 0,
                    // then LineTo visits all six vertices, so the first segment has zero length.
                    // Close ends that ring, and the next MoveTo starts a separate contour.
                    polygonStroke.MoveTo((float)polygonCoordinatesStroke[0].x, (float)polygonCoordinatesStroke[0].y);

                    foreach (var coordinate in polygonCoordinatesStroke)
                    {
                        polygonStroke.LineTo((float)coordinate.x, (float)coordinate.y);
                    }

                    polygonStroke.Close();

                    radius += unitValue;
                }

                canvas.DrawPath(polygonStroke, paintStroke);
                // Resets radius so the next pass starts again at ring 0; each later pass resets it
                // the same way.
                radius = innerRadius;

                var paintUserAverageScore = new SKPaint
                {
                    Style = SKPaintStyle.StrokeAndFill,
                    Color = averageColor,
                    StrokeWidth = strokeWidth,
                    IsAntialias = true
                };

                var polygonUserAverageScore = new SKPath();
                var polygonCoordinatesUserAverageScore = new(double x, double y)[6];

                for (int s = 0; s < totalStrokes; s++)
                {
                    for (int c = 0; c < 6; c++)
                    {
                        // Each axis c gets the ring whose index equals its rounded average, so its
                        // vertex lies at 30 + round(value) * unitValue. Math.Round rounds halves
                        // to even: 2.5 gives ring 2 and 3.5 gives ring 4. An axis whose rounded
                        // value is outside 0 to 5 matches no ring and keeps the default (0, 0)
                        // vertex, the surface's top-left corner.
                        if (Math.Round(viewModel.Average[c].Value) == s)
                        {
                            polygonCoordinatesUserAverageScore[c] = (center.x + radius * Math.Cos(c * 60 * Math.PI / 180), center.y + radius * Math.Sin(c * 60 * Math.PI / 180));
                        }
                    }

                    radius += unitValue;
                }

                polygonUserAverageScore.MoveTo((float)polygonCoordinatesUserAverageScore[0].x, (float)polygonCoordinatesUserAverageScore[0].y);

                foreach (var coordinate in polygonCoordinatesUserAverageScore)
                {
                    polygonUserAverageScore.LineTo((float)coordinate.x, (float)coordinate.y);
                }

                polygonUserAverageScore.Close();
                // The average polygon is filled first, so the grid drawn next sits on top of it
                // and stays visible.
                canvas.DrawPath(polygonUserAverageScore, paintUserAverageScore);
                radius = innerRadius;

                // This second grid pass draws the same rings as above, now in the grid colour,
                // after the filled average.
                paintStroke = new SKPaint
                {
                    Style = SKPaintStyle.Stroke,
                    Color = gridColor,
                    StrokeWidth = strokeWidth,
                    IsAntialias = true
                };

                polygonStroke = new SKPath();
                polygonCoordinatesStroke = new(double x, double y)[6];

                for (int i = 0; i < totalStrokes; i++)
                {
                    for (int s = 0; s < 6; s++)
                    {
                        polygonCoordinatesStroke[s] = (center.x + radius * Math.Cos(s * 60 * Math.PI / 180), center.y + radius * Math.Sin(s * 60 * Math.PI / 180));
                    }

                    polygonStroke.MoveTo((float)polygonCoordinatesStroke[0].x, (float)polygonCoordinatesStroke[0].y);

                    foreach (var coordinate in polygonCoordinatesStroke)
                    {
                        polygonStroke.LineTo((float)coordinate.x, (float)coordinate.y);
                    }

                    polygonStroke.Close();

                    radius += unitValue;
                }

                canvas.DrawPath(polygonStroke, paintStroke);
                radius = innerRadius;

                // Drawn last with a thicker, unfilled stroke, so the user's outline sits above
                // both the average fill and the grid.
                var paintUserScore = new SKPaint
                {
                    Style = SKPaintStyle.Stroke,
                    Color = scoreColor,
                    StrokeWidth = 4,
                    IsAntialias = true
                };

                var polygonUserScore = new SKPath();
                var polygonCoordinatesUserScore = new(double x, double y)[6];

                for (int s = 0; s < totalStrokes; s++)
                {
                    for (int c = 0; c < 6; c++)
                    {
                        // Unlike the average, scores are compared without rounding. A vertex is
                        // placed only when Score[c].Value equals a whole ring index from 0 to 5;
                        // otherwise it stays at (0, 0).
                        if (viewModel.Score[c].Value == s)
                        {
                            polygonCoordinatesUserScore[c] = (center.x + radius * Math.Cos(c * 60 * Math.PI / 180), center.y + radius * Math.Sin(c * 60 * Math.PI / 180));
                        }
                    }

                    radius += unitValue;
                }

                // The polygon joins the six axis vertices in order 0 to 5 and closes back to axis
                // 0.
                polygonUserScore.MoveTo((float)polygonCoordinatesUserScore[0].x, (float)polygonCoordinatesUserScore[0].y);

                foreach (var coordinate in polygonCoordinatesUserScore)
                {
                    polygonUserScore.LineTo((float)coordinate.x, (float)coordinate.y);
                }

                polygonUserScore.Close();
                canvas.DrawPath(polygonUserScore, paintUserScore);
            }
        }

        /// <summary>
        /// Row 0 holds the area list at its natural height, and row 1 holds the quiz or the result.
        /// The quiz and result layouts share one grid cell and are shown through the IsQuizVisible
        /// and IsResultVisible bindings. The chart canvas is rotated -90 degrees and scaled 1.25
        /// inside a grid 265 units high, and the six axis labels are placed by alignment and
        /// margins. Moving an axis therefore means changing both the drawing angles and these
        /// margins. The fields are stored last, and the scroll view becomes the page content.
        /// </summary>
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
            BindableLayout.SetItemTemplate(areasLayout, LoadMaturityAreaTemplate());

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

        /// <summary>
        /// Reads only application resources, unlike FindResource, which checks page resources
        /// first.
        /// </summary>
        private static T GetResource<T>(string key)
        {
            // The cast throws if the key is missing or holds another type. Fonts are
            // OnPlatform<string>, and give their value for this platform.
            var value = Application.Current.Resources[key];
            return value is OnPlatform<T> onPlatform ? (T)onPlatform : (T)value;
        }

        /// <summary>
        /// The template's factory runs once per MaturityAreas item and creates new spans and labels
        /// each time, so no view is shared between items.
        /// </summary>
        private DataTemplate LoadMaturityAreaTemplate()
        {
            DataTemplate template = new DataTemplate(() =>
            {
                Span countSpan = new Span();
                countSpan.SetBinding(Span.TextProperty, "Count");

                Span nameSpan = new Span();
                nameSpan.SetBinding(Span.TextProperty, "Name");

                Label goalLabel = new Label
                {
                    FontSize = (double)Application.Current.Resources["FontSizeSmall"],
                    HorizontalOptions = LayoutOptions.Start,
                    LineBreakMode = LineBreakMode.WordWrap,
                    FormattedText = new FormattedString
                    {
                        Spans =
                        {
                            countSpan,
                            new Span
                            {
                                Text = ". "
                            },
                            nameSpan,
                            new Span
                            {
                                Text = "  "
                            }
                        }
                    }
                };
                // HasChevron selects one of two forms. When true, the item shows "Count. Name"
                // followed by a chevron image; when false, it shows only the name. Both forms take
                // their text colour from the item's Color.
                goalLabel.SetBinding(VisualElement.IsVisibleProperty, "HasChevron");
                goalLabel.SetBinding(Label.TextColorProperty, "Color");

                Image chevronImage = new Image
                {
                    HorizontalOptions = LayoutOptions.Center,
                    Source = Images.IcCrumbsArrow,
                    VerticalOptions = LayoutOptions.Center,
                };
                chevronImage.SetBinding(VisualElement.IsVisibleProperty, "HasChevron");

                Span choiceNameSpan = new Span();
                choiceNameSpan.SetBinding(Span.TextProperty, "Name");

                Label choiceLabel = new Label
                {
                    FontSize = (double)Application.Current.Resources["FontSizeSmall"],
                    HorizontalOptions = LayoutOptions.Start,
                    LineBreakMode = LineBreakMode.WordWrap,
                    FormattedText = new FormattedString
                    {
                        Spans =
                        {
                            choiceNameSpan,
                            new Span
                            {
                                Text = "  "
                            }
                        }
                    }
                };
                choiceLabel.SetBinding(VisualElement.IsVisibleProperty, "HasChevron", BindingMode.OneWay, new Converters.InverseBooleanConverter());
                choiceLabel.SetBinding(Label.TextColorProperty, "Color");

                // BindingContext is set on the StackLayout
                StackLayout stack = new StackLayout
                {
                    Margin = new Thickness(5, 3),
                    HorizontalOptions = LayoutOptions.Start,
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0,
                    Children =
                    {
                        goalLabel,
                        chevronImage,
                        choiceLabel
                    }
                };

                return stack;
            });

            return template;
        }

        /// <summary>
        /// Passed as a method-group factory to the MaturityScore layout, so it runs once per item
        /// and binds to that item's AreaName, Score and Feedback.
        /// </summary>
        private View LoadMaturityScoreTemplate()
        {
            var layout = new StackLayout
            {
                Margin = new Thickness(0, 0, 0, 35)
            };

            var areaLabel = new Label
            {
                FontSize = (double)FindResource("FontSizeLarge")
            };
            areaLabel.SetBinding(Label.TextProperty, new Binding("AreaName"));
            layout.Children.Add(areaLabel);

            var scoreLabel = new Label
            {
                FontFamily = (string)FindResource("Neuzeit-BookHeavy"),
                FontSize = (double)FindResource("FontSizeMicro"),
                TextColor = (Color)FindResource("LightGray")
            };

            var scoreText = new FormattedString();
            scoreText.Spans.Add(new Span { Text = "Score: " });

            var scoreSpan = new Span();
            scoreSpan.SetBinding(Span.TextProperty, new Binding("Score"));
            scoreText.Spans.Add(scoreSpan);

            scoreText.Spans.Add(new Span { Text = " (" });

            var levelSpan = new Span();
            // The same Score value feeds two spans: the raw number and, through
            // ScoreToLevelConverter, its level in parentheses. Together they give text of the form
            // "Score: <score> (<level>)".
            levelSpan.SetBinding(Span.TextProperty, new Binding("Score", BindingMode.OneWay, new ScoreToLevelConverter()));
            scoreText.Spans.Add(levelSpan);

            scoreText.Spans.Add(new Span { Text = ")" });

            scoreLabel.FormattedText = scoreText;
            layout.Children.Add(scoreLabel);

            var feedbackLabel = new Label
            {
                FontSize = (double)FindResource("FontSizeSmall")
            };
            feedbackLabel.SetBinding(Label.TextProperty, new Binding("Feedback"));
            layout.Children.Add(feedbackLabel);

            return layout;
        }

        /// <summary>
        /// Page resources take precedence over application resources; a key missing from both
        /// throws KeyNotFoundException. A font (OnPlatform&lt;string&gt;) comes back as this
        /// platform's string.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            value = Application.Current.Resources[key];
            // Only OnPlatform<string> is unwrapped; an OnPlatform of any other type is returned as
            // the wrapper itself.
            return value is OnPlatform<string> font ? (string)font : value;
        }
    }
}
