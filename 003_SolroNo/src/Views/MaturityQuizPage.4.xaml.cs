using Prism.Logging;
using Prism.Navigation;
using System;
using System.Net.Http;
using SolroNo.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolroNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MaturityQuizPage : BasePage
    {
        public MaturityQuizPage(ILoggerFacade logger, IHttpClientFactory httfClientFactory)
            : base(logger, httfClientFactory)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds the view for one area; bindings resolve against the area item set as
        /// BindingContext (AreaName, Score, Feedback), so those property names must match the item
        /// type.
        /// </summary>
        private View LoadAreaTemplate()
        {
            var layout = new StackLayout
            {
                Margin = new Thickness(0, 0, 0, 35)
            };

            // Casts assume each resource key holds that type; a wrong type throws
            // InvalidCastException when the template is built.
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

            // Spans render as "Score: 42 (level)"; only the two bound spans change, the literal
            // text spans stay fixed.
            var scoreText = new FormattedString();
            scoreText.Spans.Add(new Span { Text = "Score: " });

            var scoreSpan = new Span();
            scoreSpan.SetBinding(Span.TextProperty, new Binding("Score"));
            scoreText.Spans.Add(scoreSpan);

            scoreText.Spans.Add(new Span { Text = " (" });

            var levelSpan = new Span();
            // Same Score value, shown through ScoreToLevelConverter, so score and level stay
            // consistent.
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
        /// throws KeyNotFoundException.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
