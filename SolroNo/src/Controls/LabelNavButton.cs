/*
 * Builds a tappable navigation row in code. A label bound to Text and a chevron image sit side by
 * side, and a tap recognizer bound to Command is attached to the whole view rather than to the
 * label.
 */
using System.Windows.Input;
using SolroNo.Helpers;
using SolroNo.Resources;
using Xamarin.Forms;

namespace SolroNo.Controls
{
    /// <summary>
    /// A row with a text and a chevron that works as a link: tapping anywhere on it runs Command.
    /// </summary>
    public class LabelNavButton : ContentView
    {
        public static readonly BindableProperty TextProperty =
            BindableHelper.CreateProperty<string>(nameof(Text), mode: BindingMode.OneWay);

        public static readonly BindableProperty CommandProperty =
            BindableHelper.CreateProperty<ICommand>(nameof(Command), mode: BindingMode.OneWay);

        public LabelNavButton()
        {
            // StartAndExpand lets the label take the free width, which pushes the chevron to the
            // row's right end.
            var label = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            // These bindings use source: this, so the row shows its own Text and runs its own
            // Command whatever binding context the page gives it.
            label.SetBinding(Label.TextProperty, new Binding(nameof(Text), source: this));

            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(Command), source: this));
            GestureRecognizers.Add(tap);

            Content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    label,
                    new Image { Source = Images.IcChevronRightGray, VerticalOptions = LayoutOptions.Center }
                }
            };
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }
    }
}
