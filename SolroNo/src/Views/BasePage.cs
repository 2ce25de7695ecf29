/*
 * Builds the common page shell for the app's views. The constructor sets iOS safe-area use and a
 * pre-iOS-11 top padding, hides the navigation bar and applies the shared background colour.
 * Bindable flags and a header view describe optional chrome. Assigning ContentView reads them to
 * wrap the given view in a two-row grid with header, compass and back buttons, or to show it
 * unwrapped. The wrapping happens only inside that setter, so the other properties must be set
 * before ContentView. The buttons bind their commands by name to the page's binding context.
 */
using System;
using SolroNo.Helpers;
using SolroNo.Resources;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace SolroNo.Views
{
    public class BasePage : ContentPage
    {
        /// <summary>
        /// Each static field backs the instance property of the same name; nameof keeps the
        /// registered name in step with that property.
        /// </summary>
        public static BindableProperty NavigationBarVisibleProperty =
           BindableHelper.CreateProperty<bool>(nameof(NavigationBarVisible), false);

        public static BindableProperty HasBackButtonProperty =
            BindableHelper.CreateProperty<bool>(nameof(HasBackButton), true);

        public static BindableProperty HasCompassButtonProperty =
            BindableHelper.CreateProperty<bool>(nameof(HasCompassButton), false);

        public static BindableProperty HeaderViewProperty =
            BindableHelper.CreateProperty<View>(nameof(HeaderView));

        public static BindableProperty CustomBackButtonProperty =
          BindableHelper.CreateProperty<string>(nameof(CustomBackButton));

        public BasePage()
        {
            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
            // The navigation bar is hidden on every page; the back button built in
            // CreateBackButton takes its place.
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);

            // Only the major version is parsed: "10.3" splits to "10", and 10 < 11 gives a 20-unit
            // top inset; "12.1" gives 12, so no padding is added.
            if (Device.RuntimePlatform == Device.iOS &&
                int.Parse(Xamarin.Essentials.DeviceInfo.VersionString.Split('.')[0]) < 11)
            {
                Padding = new Thickness(0, 20, 0, 0);
            }

            this.BackgroundColor = Colors.BackgroundColor;
        }

        public bool NavigationBarVisible
        {
            get => (bool)GetValue(NavigationBarVisibleProperty);
            set
            {
                // Returning early on an equal value means OnPropertyChanged runs only for a real
                // change; with no argument it reports the calling property's name.
                if (NavigationBarVisible == value)
                    return;

                SetValue(NavigationBarVisibleProperty, value);
                OnPropertyChanged();
            }
        }

        public bool HasBackButton
        {
            get => (bool)GetValue(HasBackButtonProperty);
            set
            {
                if (HasBackButton == value)
                    return;

                SetValue(HasBackButtonProperty, value);
                OnPropertyChanged();
            }
        }
        public bool HasCompassButton
        {
            get => (bool)GetValue(HasCompassButtonProperty);
            set
            {
                if (HasCompassButton == value)
                    return;

                SetValue(HasCompassButtonProperty, value);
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

        public string CustomBackButton
        {
            get => (string)GetValue(CustomBackButtonProperty);
            set
            {
                // Ordinal comparison treats two paths as equal only when their characters match
                // exactly, case included.
                if (string.Equals(CustomBackButton, value, StringComparison.Ordinal))
                    return;

                SetValue(CustomBackButtonProperty, value);
                OnPropertyChanged();
            }
        }

        public View ContentView
        {
            get => Content;
            set
            {
                // When HasBackButton is true, Content holds the wrapping grid rather than the view
                // passed in.
                if (Equals(ContentView, value))
                    return;

                // Flags are read once, at assignment; changing HasBackButton, HeaderView,
                // HasCompassButton or CustomBackButton later does not rebuild the grid.
                if (HasBackButton)
                {
                    var grid = new Grid { RowSpacing = 0 };
                    // Row 0 is a fixed 80-unit band for header and buttons; row 1 takes all
                    // remaining height for the content.
                    grid.RowDefinitions.Add(new RowDefinition { Height = 80 });
                    grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

                    if (HeaderView != null)
                    {
                        grid.Children.Add(HeaderView, 0, 0);
                    }
                    if (HasCompassButton)
                    {
                        // Added with no row or column, so it lands in row 0, column 0, over the
                        // header, and its End alignment pushes it to the right.
                        grid.Children.Add(CreateCompassButton());
                    }

                    // Added after the header and compass, so it is drawn above them at the top
                    // left of row 0.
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
        /// Builds the top-left back button, using the orange icon unless CustomBackButton names
        /// another image.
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
                WidthRequest = 50,
                HeightRequest = 52,
            };

            // Null and empty both keep the default icon; any other string becomes the image source
            // through ImageSource's implicit string conversion.
            if (!string.IsNullOrEmpty(CustomBackButton))
            {
                btn.Source = CustomBackButton;
            }

            // The path resolves against the button's inherited binding context, so the view model
            // must expose GoBackCommand for a tap to do anything.
            btn.SetBinding(ImageButton.CommandProperty, new Binding("GoBackCommand"));

            return btn;
        }

        View CreateCompassButton()
        {
            var btn = new ImageButton
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 0, 15, 0),
                CornerRadius = 0,
                BackgroundColor = Color.Transparent,
                Source = Images.Compass,
            };

            // Tapping runs GoToAboutPageCommand from the inherited binding context.
            btn.SetBinding(ImageButton.CommandProperty, new Binding("GoToAboutPageCommand"));

            return btn;
        }
    }
}
