/*
 * Sizes a web view from the page width, fades it in whenever the view model reports HtmlSource
 * changed, and turns it a quarter turn per swipe. Binding-context changes subscribe to the view
 * model's PropertyChanged, and both swipe handlers call RotateWebView, which adds to
 * currentRotation and uses isAnimating to ignore swipes while a turn is still running.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolroNo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : BasePage
    {
        bool isAnimating;
        double currentRotation;

        public HomePage()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (BindingContext is ViewModels.HomePageViewModel vm)
            {
                // Removing the handler first avoids a double subscription when the same view model
                // is set again.
                vm.PropertyChanged -= ViewModel_PropertyChanged;
                vm.PropertyChanged += ViewModel_PropertyChanged;
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            var requestSize = width * 1.75;
            webView.WidthRequest = requestSize;
            webView.HeightRequest = requestSize;

            // For a width of 400, the size is 700 and the margin is -(350 - 10) = -340 on the left
            // and bottom.
            var marginSize = ((requestSize / 2) - 10) * -1;
            webView.Margin = new Thickness(marginSize, 0, 0, marginSize);
        }

        async void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HtmlSource")
            {
                webView.Opacity = 0;
                await webView.FadeTo(1, 500);
            }
        }

        void Handle_SwipedUpLeft(object sender, SwipedEventArgs e)
        {
            RotateWebView(sender, true);
        }

        void Handle_SwipedDownRight(object sender, SwipedEventArgs e)
        {
            RotateWebView(sender, false);
        }
        
        async void RotateWebView(object sender, bool isClockwise)
        {
            if (isAnimating)
            {
                return;
            }

            isAnimating = true;
            // The angle keeps accumulating without wrapping, so two clockwise swipes give -180.
            currentRotation += isClockwise ? -90 : 90;

            await webView.RotateTo(currentRotation, 500, Easing.CubicInOut);
            isAnimating = false;
        }
    }
}
