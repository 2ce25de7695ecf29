/*
 * Extends the platform date picker with border, padding, icon and border-style settings held as
 * bindable properties, so each can be set in XAML, styled or data-bound. Every public property
 * reads or writes its matching static BindableProperty through GetValue and SetValue, casting the
 * stored object back to its type; the class itself does not read them to draw anything. The Create
 * calls set the defaults: light gray, width 2, padding 5, no icon, icon size 20, icon at the
 * start, and a line border.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Garlarel.Forms.Enums;

namespace Garlarel.Forms.Controls
{
    public class DatePicker : Xamarin.Forms.DatePicker
    {
        /// <summary>
        /// The name string passed to each Create call matches the wrapper property's name, which is
        /// what lets XAML and bindings find the property.
        /// </summary>
        public static readonly BindableProperty BorderColorProperty =
			BindableProperty.Create("BorderColor",typeof(Color),typeof(Entry),Color.LightGray);
        public static readonly BindableProperty BorderWidthProperty =
			BindableProperty.Create("BorderWidth",typeof(int),typeof(Entry),2);
        public static readonly BindableProperty PaddingProperty =
			BindableProperty.Create("Padding",typeof(int),typeof(Entry),5);
		public static readonly BindableProperty IconProperty =
			BindableProperty.Create("Icon", typeof(ImageSource), typeof(Entry), null);
		public static readonly BindableProperty IconSizeProperty =
			BindableProperty.Create("IconSize", typeof(int), typeof(Entry), 20);
		public static readonly BindableProperty IconHorizontalAlignmentProperty =
			BindableProperty.Create("IconHorizontalAlignment", typeof(IconHorizontalAlignment), typeof(Entry), IconHorizontalAlignment.Start);
		public static readonly BindableProperty BorderStyleProperty =
			BindableProperty.Create("BorderStyle", typeof(BorderStyle), typeof(Entry), BorderStyle.Line);

        /// <summary>
        /// The constructor is empty, so every initial value comes from the bindable property
        /// defaults.
        /// </summary>
        public DatePicker()
        {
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
    }
}
