/*
 * Customises the native Android date field for the library's DatePicker control. On element
 * change, the renderer keeps the custom element, starts loading an optional icon, draws an
 * optional rectangular stroke border, and sets left and right padding. Every size goes through one
 * helper that multiplies it by the main page's long-to-short side ratio. The icon's height and
 * width are derived so the bitmap keeps its aspect ratio.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Garlarel.Forms.Android.Renderers;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.OS;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Android.Graphics.Drawables.Shapes;
using Java.Util;
using Garlarel.Forms.Enums;
using Garlarel.Forms.Controls;
using Android.Views.InputMethods;
using Android.Text;

[assembly: ExportRenderer(typeof(Xamarin.Forms.DatePicker), typeof(Garlarel.Forms.Android.Renderers.DatePickerRenderer))]
namespace Garlarel.Forms.Android.Renderers
{
    /// <summary>
    /// Draws the custom date picker from Garlarel.Forms.Controls.DatePicker properties: an optional
    /// line border, aspect-scaled padding, and an optional left or right icon.
    /// </summary>
    public class DatePickerRenderer : Xamarin.Forms.Platform.Android.DatePickerRenderer
    {
        #region FIELDS
        /// <summary>
        /// Hides the base Element with the custom control type. It is set in OnElementChanged and
        /// read by the three setters below.
        /// </summary>
        private Controls.DatePicker Element;
        #endregion

        #region CONSTRUCTORS
        public DatePickerRenderer(Context context) : base(context)
        {
        }
        #endregion

        #region OVERRIDED_METHODS
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.DatePicker> e)
        {
            base.OnElementChanged(e);

            // A plain DatePicker, or a null new element, gets only the base rendering.
            if (Control != null && e.NewElement is Controls.DatePicker)
            {
                Element = e.NewElement as Controls.DatePicker;

                // SetIcon is async void and returns at its awaited image load, so the icon may be
                // attached after the border and padding below are set.
                SetIcon();
                SetBorderStyle();
                SetPadding();

                Control.Gravity = GravityFlags.CenterVertical;
            }
        }
        #endregion

        #region METHODS
        private void SetBorderStyle()
        {
            if (Element.BorderStyle == BorderStyle.Line)
            {
                var gd = new ShapeDrawable(new RectShape());
                gd.Paint.SetStyle(Paint.Style.Stroke);
                // A page ratio of 2 and a BorderWidth of 2 give a stroke width of 11.
                gd.Paint.StrokeWidth = (float)CalculateResolutionScaling(Element.BorderWidth * 2.75);
                Control.Background = gd;

                gd.Paint.Color = Element.BorderColor.ToAndroid();

                // A BorderWidth of 6 adds 2 to each side margin, and any BorderWidth under 3 adds
                // nothing.
                int thickneses = (int)(Element.BorderWidth / 3);
                Element.Margin = new Thickness(Element.Margin.Left + thickneses, Element.Margin.Top, Element.Margin.Right + thickneses, Element.Margin.Bottom);
            }
        }
        private void SetPadding()
        {
            // With Padding at zero the native padding is kept, so BorderWidth adds no padding
            // either.
            if (Element.Padding == 0)
                return;

            // The right side scales and truncates its two parts separately, so it can come out one
            // pixel below the left. With page ratio 2, Padding 10 and BorderWidth 2, both sides
            // get 36.
            Control.SetPadding((int)(CalculateResolutionScaling(Element.Padding + (Element.BorderWidth * 1.75)) * 1.35), Control.PaddingTop, (int)(CalculateResolutionScaling(Element.Padding) * 1.35) + (int)(CalculateResolutionScaling(Element.BorderWidth * 1.75) * 1.35), Control.PaddingBottom);
        }
        private async void SetIcon()
        {
            if (Element.Icon != null)
            {
                var handlerImage = new StreamImagesourceHandler();
                var bitmap = await handlerImage.LoadImageAsync(Element.Icon, Context);
                if (bitmap == null)
                    return;
                // The 1.15 factor is applied for drawing only, not written back to the element.
                int iconSize = (int)(Element.IconSize * 1.15);

                // Item1 is the height and Item2 the width, following the photo's orientation.
                int heightIcon = (int)Calculate_K_M(bitmap.Height, bitmap.Width, iconSize).Item1;
                int widthIcon = (int)Calculate_K_M(bitmap.Height, bitmap.Width, iconSize).Item2;

                // A bitmap 100 high and 50 wide, with IconSize 20 at page ratio 2, gives k 46 and
                // m 92, so it is drawn 69 wide by 138 high.
                BitmapDrawable drawImage = new BitmapDrawable(this.Resources, Bitmap.CreateScaledBitmap(bitmap, (int)(widthIcon * 1.50), (int)(heightIcon * 1.50), true));
                // End puts the icon in the right slot and any other value puts it in the left. The
                // call clears the other three slots, and the gap between icon and text is the
                // scaled Padding.
                if (Element.IconHorizontalAlignment == IconHorizontalAlignment.End)
                {
                    Control.CompoundDrawablePadding = (int)CalculateResolutionScaling(Element.Padding);
                    Control.SetCompoundDrawablesWithIntrinsicBounds(null, null, drawImage, null);
                }
                else
                {
                    Control.CompoundDrawablePadding = (int)CalculateResolutionScaling(Element.Padding);
                    Control.SetCompoundDrawablesWithIntrinsicBounds(drawImage, null, null, null);
                }
            }
        }
        private double CalculateResolutionScaling(double size)
        {
            // The factor is at least 1 and is the same in portrait and landscape, so a 360 by 640
            // page turns 10 into about 17.8.
            if (Xamarin.Forms.Application.Current.MainPage.Height >= Xamarin.Forms.Application.Current.MainPage.Width)
            {
                size *= Xamarin.Forms.Application.Current.MainPage.Height / Xamarin.Forms.Application.Current.MainPage.Width;
            }
            else
            {
                size *= Xamarin.Forms.Application.Current.MainPage.Width / Xamarin.Forms.Application.Current.MainPage.Height;
            }
            return size;
        }
        /// <summary>
        /// Returns (height, width), m on the photo's long side and k on its short side. k is the
        /// scaled iconSize. m is k times the photo's long-to-short ratio, so m is always at least k.
        /// </summary>
        Tuple<double, double> Calculate_K_M(double photoHeight, double photoWidth, int iconSize)
        {
            double k = 0;
            double m = 0;
            if (photoHeight >= photoWidth)
            {
                m = CalculateResolutionScaling(iconSize) * (photoHeight / photoWidth);
                k = CalculateResolutionScaling(iconSize);
            }
            else
            {
                m = CalculateResolutionScaling(iconSize) * (photoWidth / photoHeight);
                k = CalculateResolutionScaling(iconSize);
            }
            return photoHeight >= photoWidth ? Tuple.Create(m, k) : Tuple.Create(k, m);
        }
        #endregion
    }
}
