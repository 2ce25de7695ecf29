using SolroNo.Helpers;
using Xamarin.Forms;

namespace SolroNo.Controls
{
    /// <summary>
    /// The app's text entry: the bordered Garlarel entry with keyboard flags settable from XAML.
    /// </summary>
    public class CustomEntry : Garlarel.Forms.Controls.Entry
    {
        /// <summary>
        /// Setting the flags replaces Keyboard with a keyboard built from them, for example
        /// CapitalizeWord for names.
        /// </summary>
        public static readonly BindableProperty KeyboardFlagsProperty =
            BindableHelper.CreateProperty(nameof(KeyboardFlags), KeyboardFlags.None, BindingMode.OneWay,
                (bindable, oldValue, newValue) =>
                    ((CustomEntry)bindable).Keyboard = Keyboard.Create((KeyboardFlags)newValue));

        public KeyboardFlags KeyboardFlags
        {
            get => (KeyboardFlags)GetValue(KeyboardFlagsProperty);
            set => SetValue(KeyboardFlagsProperty, value);
        }
    }
}
