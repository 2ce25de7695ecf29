/*
 * Gives popups the same back-button and header layout as full pages, over a slightly translucent
 * background. The constructor turns on the iOS safe area and derives the background from the
 * shared colour. Setting ContentView reads HasBackButton and HeaderView at that moment, so they
 * must be set first. It then either wraps the view in an 80-unit header row plus a star content
 * row or uses it directly. Unlike the page version there is no compass button, no custom back icon
 * and no navigation-bar or iOS-version handling.
 */
using Rg.Plugins.Popup.Pages;
using SolroNo.Helpers;
using SolroNo.Resources;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace SolroNo.Views
{
    public class BasePopup : PopupPage
    {
        public static BindableProperty HasBackButtonProperty =
            BindableHelper.CreateProperty<bool>(nameof(HasBackButton), true);

        public static BindableProperty HeaderViewProperty =
            BindableHelper.CreateProperty<View>(nameof(HeaderView));

        public BasePopup()
        {
            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
            // MultiplyAlpha scales the colour's existing alpha, so an opaque background becomes 95
            // percent opaque and what lies beneath shows through faintly.
            this.BackgroundColor = Colors.BackgroundColor.MultiplyAlpha(0.95d);
        }

        public bool HasBackButton
        {
            get => (bool)GetValue(HasBackButtonProperty);
            set
            {
                // An equal value returns early, so property change is reported only when the value
                // actually changes.
                if (HasBackButton == value)
                    return;

                SetValue(HasBackButtonProperty, value);
                OnPropertyChanged();
            }
        }

        public View HeaderView
        {
            get => (View)GetValue(HeaderViewProperty);
            set
            {
                if (Equals(HeaderView, value))
                    return;

                SetValue(HeaderViewProperty, value);
                OnPropertyChanged();
            }
        }

        public View ContentView
        {
            get => Content;
            set
            {
                if (Equals(ContentView, value))
                    return;

                // The grid is built once here, so flags or header changed afterwards are not
                // reflected.
                if (HasBackButton)
                {
                    var grid = new Grid { RowSpacing = 0 };
                    grid.RowDefinitions.Add(new RowDefinition { Height = 80 });
                    grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

                    if (HeaderView != null)
                    {
                        grid.Children.Add(HeaderView, 0, 0);
                    }

                    // With no row given it overlays the header in row 0, drawn above it because it
                    // is added later.
                    grid.Children.Add(CreateBackButton());
                    grid.Children.Add(value, 0, 1);

                    Content = grid;
                }
                else
                {
                    Content = value;
                }

                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Same button as on pages but without a fixed width and height, so its size follows the
        /// icon; GoBackCommand comes from the popup's binding context.
        /// </summary>
        View CreateBackButton()
        {
            var btn = new ImageButton
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 15, 0, 0),
                CornerRadius = 0,
                BackgroundColor = Color.Transparent,
                Source = Images.IcBackButtonOrange,
            };

            btn.SetBinding(ImageButton.CommandProperty, new Binding("GoBackCommand"));

            return btn;
        }
    }
}
