// Stand-in for Mono.Android's Android.Widget.EditText (with the TextView members the renderers call)
// and Android.Text.InputTypes (no Android workload here). The edit text keeps what is set on it.
using Android.Content;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
    /// <summary>
    /// An editable text field.
    /// </summary>
    public class EditText : View
    {
        private Drawable[] compoundDrawables = new Drawable[4];

        public EditText(Context context) : base(context)
        {
        }

        public GravityFlags Gravity { get; set; }

        public ImeAction ImeOptions { get; set; }

        public InputTypes InputType { get; set; }

        /// <summary>
        /// Unlimited until SetMaxLines is called.
        /// </summary>
        public int MaxLines { get; private set; } = int.MaxValue;

        public bool HorizontallyScrolling { get; private set; }

        /// <summary>
        /// Space between the text and the drawables beside it.
        /// </summary>
        public int CompoundDrawablePadding { get; set; }

        public void SetMaxLines(int maxLines)
        {
            MaxLines = maxLines;
        }

        public void SetHorizontallyScrolling(bool whether)
        {
            HorizontallyScrolling = whether;
        }

        /// <summary>
        /// Places drawables at the left, top, right and bottom of the text; null leaves a side empty.
        /// </summary>
        public void SetCompoundDrawablesWithIntrinsicBounds(Drawable left, Drawable top, Drawable right, Drawable bottom)
        {
            compoundDrawables = new[] { left, top, right, bottom };
        }

        /// <summary>
        /// The drawables beside the text: left, top, right, bottom.
        /// </summary>
        public Drawable[] GetCompoundDrawables()
        {
            return (Drawable[])compoundDrawables.Clone();
        }
    }
}

namespace Android.Text
{
    /// <summary>
    /// The kind of text a field takes, which picks the keyboard.
    /// </summary>
    [System.Flags]
    public enum InputTypes
    {
        TextVariationEmailAddress = 32,
        TextFlagCapWords = 8192
    }
}
