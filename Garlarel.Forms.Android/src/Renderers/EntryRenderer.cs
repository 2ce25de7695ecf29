/*
 * Customises the native Android text entry for the library's Entry control. On element change, the
 * renderer stores the custom element, clears the native background, starts an asynchronous icon
 * load, applies the border style and sets left and right padding. Sizes are scaled by the main
 * page's long-to-short side ratio. The icon keeps its bitmap's aspect ratio: its short side gets
 * the icon size and its long side grows in proportion.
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

[assembly: ExportRenderer(typeof(Xamarin.Forms.Entry), typeof(Garlarel.Forms.Android.Renderers.EntryRenderer))]
namespace Garlarel.Forms.Android.Renderers
{
    /// <summary>
    /// Renderer for Garlarel.Forms.Controls.Entry. It applies an optional line border, scaled
    /// padding and an optional icon, and centres the text vertically.
    /// </summary>
    public class EntryRenderer : Xamarin.Forms.Platform.Android.EntryRenderer
    {
        #region FIELDS
        /// <summary>
        /// Hides the base Element with the custom control type. It is written in OnElementChanged
        /// and read by every setter below.
        /// </summary>
        private Controls.Entry Element;
        #endregion

        #region CONSTRUCTORS
        public EntryRenderer(Context context) : base(context)
        {
        }
        #endregion

        #region OVERRIDED_METHODS
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Entry> e)
        {
            base.OnElementChanged(e);

            // A plain Entry, or a null new element, keeps only the base rendering.
            if (Control != null && e.NewElement is Controls.Entry)
            {
                Element = e.NewElement as Controls.Entry;
                // Clears the native underline first, so a line border set below stays the background.
                Control.SetBackgroundColor(global::Android.Graphics.Color.Transparent);

                // SetIcon returns at its awaited load, so the icon may arrive after the border and
                // padding are set.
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
                // The stroke is BorderWidth times 2.75, then scaled, so a BorderWidth of 2 on a
                // page with ratio 1.5 gives 8.25.
                gd.Paint.StrokeWidth = (float)CalculateResolutionScaling(Element.BorderWidth * 2.75);
                Control.Background = gd;

                gd.Paint.Color = Element.BorderColor.ToAndroid();

                // Widens the left and right margins by BorderWidth / 3, truncated, so a
                // BorderWidth of 7 adds 2 to each.
                int thickneses = (int)(Element.BorderWidth / 3);
                Element.Margin = new Thickness(Element.Margin.Left + thickneses, Element.Margin.Top, Element.Margin.Right + thickneses, Element.Margin.Bottom);
            }
            else if (Element.BorderStyle == BorderStyle.None)
            {
                // Styles other than Line and None keep the transparent background set in
                // OnElementChanged.
                Control.Background = new ColorDrawable(global::Android.Graphics.Color.Transparent);
            }
        }
        private void SetPadding()
        {
            // Runs with no check on Padding, so BorderWidth alone still adds padding. With page
            // ratio 2, Padding 0 and BorderWidth 4, left and right both get (int)(14 × 1.35) = 18,
            // and top and bottom stay unchanged.
            Control.SetPadding((int)(CalculateResolutionScaling(Element.Padding + (Element.BorderWidth * 1.75)) * 1.35), Control.PaddingTop, (int)(CalculateResolutionScaling(Element.Padding) * 1.35) + (int)(CalculateResolutionScaling(Element.BorderWidth * 1.75) * 1.35), Control.PaddingBottom);
        }
        private async void SetIcon()
        {
            if (Element.Icon != null)
            {
                var handlerImage = new StreamImagesourceHandler();
                var bitmap = await handlerImage.LoadImageAsync(Element.Icon, Context);
                // A null bitmap leaves the control with no icon.
                if (bitmap == null)
                    return;
                // Enlarges the size by 15% for drawing only; the element keeps its IconSize.
                int iconSize = (int)(Element.IconSize * 1.15);

                int heightIcon = (int)Calculate_K_M(bitmap.Height, bitmap.Width, iconSize).Item1;
                int widthIcon = (int)Calculate_K_M(bitmap.Height, bitmap.Width, iconSize).Item2;

                // A further 1.5 factor on both sides keeps the ratio, so a square bitmap with
                // IconSize 20 at page ratio 1 gives 23 and is drawn 34 by 34.
                BitmapDrawable drawImage = new BitmapDrawable(this.Resources, Bitmap.CreateScaledBitmap(bitmap, (int)(widthIcon * 1.50), (int)(heightIcon * 1.50), true));
                // End places the icon in the right slot and any other alignment places it in the
                // left. Each call replaces all four compound drawables and sets the gap between
                // icon and text to the scaled Padding.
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
            // The result depends on the main page's current size, taken as long side over short
            // side, so it is never below 1. A 400 by 600 page multiplies by 1.5.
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
        /// Item1 = height and Item2 = width: k on the photo's short side and k * its long/short
        /// ratio on the long side, where k is the scaled iconSize. A square photo gives equal values.
        /// </summary>
        Tuple<double, double> Calculate_K_M(double photoHeight, double photoWidth, int iconSize)
        {
            double k = 0;
            double m = 0;
            // k is the same in both branches; only the long-side ratio and the order of the
            // returned pair change.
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
