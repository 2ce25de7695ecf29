using System;
using System.ComponentModel;
using System.Linq;
using Prism.Ioc;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using SolroNo.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolroNo.Views
{
    [XamlFilePath("Views/MaturityQuizPage.xaml")]
    public partial class MaturityQuizPage : BasePage
    {
        public MaturityQuizPage()
        {
            InitializeComponent();
        }
    
        private void InitializeChart()
        {
            SkCanvas.InvalidateSurface();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            if (BindingContext is MaturityQuizPageViewModel viewModel)
            {
                // Removing the handler before adding it keeps it attached only once when the same
                // view model is assigned again.
                viewModel.PropertyChanged -= ViewModel_PropertyChanged;
                viewModel.PropertyChanged += ViewModel_PropertyChanged;
            }
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (BindingContext is MaturityQuizPageViewModel viewModel)
            {
                switch (e.PropertyName)
                {
                    case nameof(viewModel.ScrollUp):
                        // The returned task is not awaited, and the scroll is not animated.
                        ScrollView.ScrollToAsync(0, 0, false);
                        break;
                    case nameof(viewModel.ScrollToQuestions):
                        ScrollView.ScrollToAsync(Question, ScrollToPosition.MakeVisible, false);
                        break;
                    case nameof(viewModel.IsResultVisible):
                        // Showing the results requests a repaint, so the chart is drawn with the
                        // current scores.
                        InitializeChart();
                        break;
                }
            }
        }

        private void OnCanvasViewPaintSurface(object sender, SKPaintSurfaceEventArgs e)
        {
            if (BindingContext is MaturityQuizPageViewModel viewModel)
            {
                // An empty score list returns before the canvas is cleared, so whatever was drawn
                // earlier stays on screen. Average and Score are indexed 0 to 5, so each needs six
                // entries.
                if (viewModel.Score.Any() == false)
                    return;

                var strokeWidth = 1.5f;
                var color1 = SKColors.DarkGray;
                var color2 = SKColor.FromHsl(163, 35, 90);
                var color3 = SKColor.FromHsl(30, 75, 52);
                var maxScore = 30d;
                var maxScoreCopy = maxScore;
                var totalStrokes = 6;
                var strokeValue = 11.5;
                // Ring spacing in surface pixels. At a density of 2, the six rings have radii 30,
                // 53, 76, 99, 122 and 145 pixels.
                var unitValue = strokeValue * DeviceDisplay.MainDisplayInfo.Density;
                // Bounds are in device-independent units, while the paint surface is in pixels, so
                // the center is scaled by the display density to match.
                var center = ((double)SkCanvas.Bounds.Center.X * DeviceDisplay.MainDisplayInfo.Density, (double)SkCanvas.Bounds.Center.Y * DeviceDisplay.MainDisplayInfo.Density);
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
                        // Vertex s lies at s × 60 degrees. Because the y axis points down, the
                        // vertices run clockwise starting from the right.
                        polygonCoordinatesStroke[s] = (center.Item1 + maxScore * Math.Cos(s * 60 * Math.PI / 180), center.Item2 + maxScore * Math.Sin(s * 60 * Math.PI / 180));
                    }

                    // Every ring is added to one shared path as its own closed subpath, so a
                    // single DrawPath call strokes all six.
                    polygonStroke.MoveTo((float)polygonCoordinatesStroke[0].x, (float)polygonCoordinatesStroke[0].y);

                    foreach (var coordinate in polygonCoordinatesStroke)
                    {
                        polygonStroke.LineTo((float)coordinate.x, (float)coordinate.y);
                    }

                    polygonStroke.Close();

                    // The next ring is one density-scaled unit farther out than this one.
                    maxScore += unitValue;
                }

                canvas.DrawPath(polygonStroke, paintStroke);
                // The base radius is restored so the next shape starts from the innermost ring.
                maxScore = maxScoreCopy;

                var paintUserAverageScore = new SKPaint
                {
                    Style = SKPaintStyle.StrokeAndFill,
                    Color = color2,
                    StrokeWidth = strokeWidth,
                    IsAntialias = true
                };

                var polygonUserAverageScore = new SKPath();
                var polygonCoordinatesUserAverageScore = new(double x, double y)[6];

                for (int s = 0; s < totalStrokes; s++)
                {
                    for (int c = 0; c < 6; c++)
                    {
                        // Averages are rounded to the nearest whole number, so one with a value of
                        // 2.4 sits on ring 2 and one with 2.6 on ring 3. A rounded value outside 0
                        // to 5 matches no ring and leaves that vertex at (0, 0).
                        if (Math.Round(viewModel.Average[c].Value) == s)
                        {
                            polygonCoordinatesUserAverageScore[c] = (center.Item1 + maxScore * Math.Cos(c * 60 * Math.PI / 180), center.Item2 + maxScore * Math.Sin(c * 60 * Math.PI / 180));
                        }
                    }

                    // The radius advances once per ring whether or not any vertex matched, so ring
                    // s always has the same radius as grid ring s.
                    maxScore += unitValue;
                }

                polygonUserAverageScore.MoveTo((float)polygonCoordinatesUserAverageScore[0].x, (float)polygonCoordinatesUserAverageScore[0].y);

                foreach (var coordinate in polygonCoordinatesUserAverageScore)
                {
                    polygonUserAverageScore.LineTo((float)coordinate.x, (float)coordinate.y);
                }

                polygonUserAverageScore.Close();
                // The average area is filled before the grid is drawn, so the grid lines stay
                // visible on top of the fill.
                canvas.DrawPath(polygonUserAverageScore, paintUserAverageScore);
                maxScore = maxScoreCopy;

                paintStroke = new SKPaint
                {
                    Style = SKPaintStyle.Stroke,
                    Color = color1,
                    StrokeWidth = strokeWidth,
                    IsAntialias = true
                };

                polygonStroke = new SKPath();
                polygonCoordinatesStroke = new(double x, double y)[6];

                for (int i = 0; i < totalStrokes; i++)
                {
                    for (int s = 0; s < 6; s++)
                    {
                        polygonCoordinatesStroke[s] = (center.Item1 + maxScore * Math.Cos(s * 60 * Math.PI / 180), center.Item2 + maxScore * Math.Sin(s * 60 * Math.PI / 180));
                    }

                    polygonStroke.MoveTo((float)polygonCoordinatesStroke[0].x, (float)polygonCoordinatesStroke[0].y);

                    foreach (var coordinate in polygonCoordinatesStroke)
                    {
                        polygonStroke.LineTo((float)coordinate.x, (float)coordinate.y);
                    }

                    polygonStroke.Close();

                    maxScore += unitValue;
                }

                // The grid is drawn again here, after the average fill and before the user's score
                // outline.
                canvas.DrawPath(polygonStroke, paintStroke);
                maxScore = maxScoreCopy;

                var paintUserScore = new SKPaint
                {
                    Style = SKPaintStyle.Stroke,
                    Color = color3,
                    StrokeWidth = 4,
                    IsAntialias = true
                };

                var polygonUserScore = new SKPath();
                var polygonCoordinatesUserScore = new(double x, double y)[6];

                for (int s = 0; s < totalStrokes; s++)
                {
                    for (int c = 0; c < 6; c++)
                    {
                        // Scores are compared exactly, so only whole values from 0 to 5 place a
                        // vertex. Any other value leaves that vertex at the default (0, 0).
                        if (viewModel.Score[c].Value == s)
                        {
                            polygonCoordinatesUserScore[c] = (center.Item1 + maxScore * Math.Cos(c * 60 * Math.PI / 180), center.Item2 + maxScore * Math.Sin(c * 60 * Math.PI / 180));
                        }
                    }

                    maxScore += unitValue;
                }

                polygonUserScore.MoveTo((float)polygonCoordinatesUserScore[0].x, (float)polygonCoordinatesUserScore[0].y);

                foreach (var coordinate in polygonCoordinatesUserScore)
                {
                    polygonUserScore.LineTo((float)coordinate.x, (float)coordinate.y);
                }

                polygonUserScore.Close();
                // The user's outline is drawn last and thicker, so it sits above both the grid and
                // the average area.
                canvas.DrawPath(polygonUserScore, paintUserScore);
            }
        }
    }
}
