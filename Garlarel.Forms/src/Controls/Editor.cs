/*
 * Extends the platform multi-line editor with the same border, padding and icon settings as the
 * library's Entry, plus a LineMode value, all stored as bindable properties that XAML, styles and
 * bindings can reach. Each public property wraps GetValue and SetValue on its static field and
 * unboxes the result. The border starts light gray at width 1 with a line style, and LineMode
 * starts as Multiple.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Garlarel.Forms.Enums;

namespace Garlarel.Forms.Controls
{
    public class Editor : Xamarin.Forms.Editor
    {
        public static readonly BindableProperty BorderColorProperty =
			BindableProperty.Create("BorderColor",typeof(Color),typeof(Editor),Color.LightGray);
        public static readonly BindableProperty BorderWidthProperty =
			BindableProperty.Create("BorderWidth",typeof(int),typeof(Editor),1);
        /// <summary>
        /// Padding, Icon, IconSize and IconHorizontalAlignment are created without a default value
        /// argument, unlike the other properties here.
        /// </summary>
        public static readonly BindableProperty PaddingProperty =
			BindableProperty.Create("Padding",typeof(int),typeof(Editor));
		public static readonly BindableProperty IconProperty =
			BindableProperty.Create("Icon", typeof(ImageSource), typeof(Editor));
		public static readonly BindableProperty IconSizeProperty =
			BindableProperty.Create("IconSize", typeof(int), typeof(Editor));
		public static readonly BindableProperty IconHorizontalAlignmentProperty =
			BindableProperty.Create("IconHorizontalAlignment", typeof(IconHorizontalAlignment), typeof(Entry));
		public static readonly BindableProperty BorderStyleProperty =
			BindableProperty.Create("BorderStyle", typeof(BorderStyle), typeof(Editor), BorderStyle.Line);
		/// <summary>
		/// LineMode takes Multiple, SingleText or SingleEmail; this class only stores the value and
		/// does not act on it itself.
		/// </summary>
		public static readonly BindableProperty LineModeProperty =
			BindableProperty.Create("LineMode", typeof(LineMode), typeof(Editor), LineMode.Multiple);

        public Editor()
        {
            TextChanged+=(sender,e)=>
            {
            };

        }

        public Xamarin.Forms.Color BorderColor {
			get { return (Color)GetValue (BorderColorProperty); }
			set { SetValue (BorderColorProperty, value); }
		}

		public int BorderWidth {
			get { return (int)GetValue (BorderWidthProperty); }
			set { SetValue (BorderWidthProperty, value); }
		}

		public int Padding {
			get { return (int)GetValue (PaddingProperty); }
			set { SetValue (PaddingProperty, value); }
		}

		public Xamarin.Forms.ImageSource Icon {
			get { return (ImageSource)GetValue (IconProperty); }
			set { SetValue (IconProperty, value); }
		}

		public int IconSize {
			get { return (int)GetValue (IconSizeProperty); }
			set { SetValue (IconSizeProperty, value); }
		}

		public IconHorizontalAlignment IconHorizontalAlignment {
			get { return (IconHorizontalAlignment)GetValue (IconHorizontalAlignmentProperty); }
			set { SetValue (IconHorizontalAlignmentProperty, value); }
		}

		public BorderStyle BorderStyle {
			get { return (BorderStyle)GetValue (BorderStyleProperty); }
			set { SetValue (BorderStyleProperty, value); }
		}

		public LineMode LineMode {
			get { return (LineMode)GetValue (LineModeProperty); }
			set { SetValue (LineModeProperty, value); }
		}
    }
    
}
