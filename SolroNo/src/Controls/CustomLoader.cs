using SolroNo.Helpers;
using SolroNo.Resources;
using Xamarin.Forms;

namespace SolroNo.Controls
{
    /// <summary>
    /// A busy indicator: the app's wheel image, turning while IsRotating is true and the loader is
    /// visible.
    /// </summary>
    public class CustomLoader : ContentView
    {
        public static readonly BindableProperty IsRotatingProperty =
            BindableHelper.CreateProperty<bool>(nameof(IsRotating), false, BindingMode.OneWay,
                (bindable, oldValue, newValue) => ((CustomLoader)bindable).Rotate());

        readonly Image wheel = new Image { Source = Images.Wheel, WidthRequest = 50, HeightRequest = 50 };
        bool isTurning;

        public CustomLoader()
        {
            Content = wheel;
        }

        public bool IsRotating
        {
            get => (bool)GetValue(IsRotatingProperty);
            set => SetValue(IsRotatingProperty, value);
        }

        public void StartRotating()
        {
            IsRotating = true;
        }

        public void StopRotating()
        {
            IsRotating = false;
        }

        /// <summary>
        /// Showing the loader starts the turning and hiding it ends it, so a hidden wheel doesn't
        /// keep an animation running.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == IsVisibleProperty.PropertyName)
                Rotate();
        }

        /// <summary>
        /// One turn per second, repeated while IsRotating and IsVisible are true; a stop lets the
        /// turn in progress finish. RotateTo answers true when a turn did not run (for example
        /// with animations off on the platform), and the loop then ends rather than spin.
        /// </summary>
        async void Rotate()
        {
            if (isTurning)
                return;

            isTurning = true;
            while (IsRotating && IsVisible)
            {
                wheel.Rotation = 0;
                if (await wheel.RotateTo(360, 1000, Easing.Linear))
                    break;
            }
            isTurning = false;
        }
    }
}
