using System;
using Prism.Navigation;
using SkiaSharp;
using SolroNo.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolroNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MaturityQuizPage : BasePage
    {
        /// <summary>
        /// Builds the breadcrumb row template; every child binds to Count, Name, HasChevron or
        /// Color on the row item, which each item must provide.
        /// </summary>
        private DataTemplate LoadDataTemplate()
        {
            DataTemplate template = new DataTemplate(() =>
            {
                Span countSpan = new Span();
                countSpan.SetBinding(Span.TextProperty, "Count");

                Span nameSpan = new Span();
                nameSpan.SetBinding(Span.TextProperty, "Name");

                // Renders "Count. Name" followed by two spaces; for Count 2 and Name "Goals" the
                // text reads "2. Goals  ". The trailing spaces keep the text off the arrow, since
                // the stack Spacing is 0.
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
                // Visibility shares HasChevron with the arrow, so a numbered level and its arrow
                // always appear or hide together.
                goalLabel.SetBinding(VisualElement.IsVisibleProperty, "HasChevron");
                // Colour comes from the item, so each level can show its own colour.
                goalLabel.SetBinding(Label.TextColorProperty, "Color");

                Image chevronImage = new Image
                {
                    HorizontalOptions = LayoutOptions.Center,
                    Source = Images.IcCrumbsArrow,
                    VerticalOptions = LayoutOptions.Center,
                };
                // Hidden on the last level, so the row ends on the name without a trailing arrow.
                chevronImage.SetBinding(VisualElement.IsVisibleProperty, "HasChevron");

                Span choiceNameSpan = new Span();
                choiceNameSpan.SetBinding(Span.TextProperty, "Name");

                // Name plus the same two trailing spaces, without the count, so the last level
                // lines up with the earlier ones.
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
                // Inverse of HasChevron, so exactly one of goalLabel and choiceLabel is shown: the
                // numbered label for levels with an arrow, the name-only label for the last level.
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
    }
}
