using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Garlarel.Forms.Android.Renderers;
using Android.Content;
using Android.Graphics;
using System.ComponentModel;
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

[assembly: ExportRenderer(typeof(Xamarin.Forms.Editor), typeof(Garlarel.Forms.Android.Renderers.EditorRenderer))]
namespace Garlarel.Forms.Android.Renderers
{
    /// <summary>
    /// Renderer for Garlarel.Forms.Controls.Editor. It applies the border, margins and padding, the
    /// icon, and keyboard options chosen by LineMode.
    /// </summary>
    public class EditorRenderer : Xamarin.Forms.Platform.Android.EditorRenderer
    {
        #region CONSTRUCTORS
        public EditorRenderer(Context context) : base(context)
        {
        }
        #endregion

        #region OVERRIDED_METHODS
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Editor> e)
        {
            base.OnElementChanged(e);
            if (Control != null && e.NewElement is Controls.Editor)
            {
                // A plain Editor, or no element, is left to the base renderer.
                var actControll = e.NewElement as Controls.Editor;

                // Async void: the icon is placed after the image loads, after the synchronous
                // steps that follow have run.
                SetIcon(actControll);
                SetBorderStyle(actControll);
                SetPadding(actControll);
                SetReturnKeyType(actControll);
            }
        }

        #endregion

        #region METHODS
        private void SetBorderStyle(Controls.Editor control)
        {
            if (control.BorderStyle == BorderStyle.Line)
            {
                var gd = new ShapeDrawable(new RectShape());
                gd.Paint.SetStyle(Paint.Style.Stroke);
                gd.Paint.StrokeWidth = (float)CalculateResolutionScaling(control.BorderWidth * 2.75);
                // The stroke is centred on the bounds, so about half of its width falls outside
                // the view. BorderWidth 2 with a ratio of 2 gives an 11px stroke.
                Control.Background = gd;

                gd.Paint.Color = control.BorderColor.ToAndroid();
            }
            else if (control.BorderStyle == BorderStyle.None)
            {
                // Transparent removes the native underline. Styles other than Line and None
                // keep the default background.
                Control.SetBackgroundColor(global::Android.Graphics.Color.Transparent);
            }
        }
        private void SetPadding(Controls.Editor control)
        {
            // Copies the existing layout parameters so that width and height survive. Margins use
            // the raw Padding value without scaling.
            var newParams = new ViewGroup.MarginLayoutParams(Control.LayoutParameters);
            newParams.SetMargins(control.Padding, control.Padding, control.Padding, control.Padding);
            // The same parameter object is given to both the renderer view and the native control.
            this.LayoutParameters = newParams;
            Control.LayoutParameters = newParams;

            // Horizontal padding is scaled the same way as in the other renderers. With ratio 2,
            // Padding 10 and BorderWidth 2, each side is 36. Top and bottom keep their native
            // values.
            Control.SetPadding((int)(CalculateResolutionScaling(control.Padding + (control.BorderWidth * 1.75)) * 1.35), Control.PaddingTop, (int)(CalculateResolutionScaling(control.Padding) * 1.35) + (int)(CalculateResolutionScaling(control.BorderWidth * 1.75) * 1.35), Control.PaddingBottom);
        }
        private void SetReturnKeyType(Controls.Editor control)
        {
            // InputType is replaced, not combined, so any earlier keyboard flags are lost.
            // LineModes other than Multiple and SingleEmail keep the defaults.
            if (control.LineMode == Enums.LineMode.Multiple)
            {
                Control.ImeOptions = ImeAction.Done;
                Control.InputType = InputTypes.TextFlagCapWords;
                // Both modes allow up to 100 lines and wrap instead of scrolling sideways.
                // SingleEmail differs only by the email-address input variation.
                Control.SetMaxLines(100);
                Control.SetHorizontallyScrolling(false);
            }
            else if (control.LineMode == Enums.LineMode.SingleEmail)
            {
                Control.ImeOptions = ImeAction.Done;
                Control.InputType = InputTypes.TextVariationEmailAddress;
                Control.SetMaxLines(100);
                Control.SetHorizontallyScrolling(false);
            }
        }
        private async void SetIcon(Controls.Editor control)
        {
            if (control.Icon != null)
            {
                var handlerImage = new StreamImagesourceHandler();
                var bitmap = await handlerImage.LoadImageAsync(control.Icon, Context);
                if (bitmap == null)
                    return;

                // Item1 is the height and Item2 the width, following the photo's orientation,
                // before the extra 1.5 scale.
                int heightIcon = (int)Calculate_K_M(bitmap.Height, bitmap.Width, control).Item1;
                int widthIcon = (int)Calculate_K_M(bitmap.Height, bitmap.Width, control).Item2;

                // A 1.5 factor on both sides keeps the ratio between them. With k=20 and m=40, a
                // tall bitmap becomes 30 wide by 60 high.
                BitmapDrawable drawImage = new BitmapDrawable(this.Resources, Bitmap.CreateScaledBitmap(bitmap, (int)(widthIcon * 1.50), (int)(heightIcon * 1.50), true));

                if (control.IconHorizontalAlignment == IconHorizontalAlignment.End)
                {
                    Control.CompoundDrawablePadding = (int)CalculateResolutionScaling(control.Padding);
                    Control.SetCompoundDrawablesWithIntrinsicBounds(null, null, drawImage, null);
                }
                else
                {
                    Control.CompoundDrawablePadding = (int)CalculateResolutionScaling(control.Padding);
                    Control.SetCompoundDrawablesWithIntrinsicBounds(drawImage, null, null, null);
                }
            }
        }
        /// <summary>
        /// Scales by MainPage's long-to-short side ratio. A 400x800 page doubles the size. MainPage
        /// must exist with non-zero sides.
        /// </summary>
        private double CalculateResolutionScaling(double size)
        {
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
        /// Returns (height, width): k, the scaled IconSize, on the photo's short side and m, k
        /// times the photo's long-to-short ratio, on its long side.
        /// </summary>
        Tuple<double, double> Calculate_K_M(double photoHeight, double photoWidth, Garlarel.Forms.Controls.Editor control)
        {
            double k = 0;
            double m = 0;
            if (photoHeight >= photoWidth)
            {
                m = CalculateResolutionScaling(control.IconSize) * (photoHeight / photoWidth);
                k = CalculateResolutionScaling(control.IconSize);
            }
            else
            {
                m = CalculateResolutionScaling(control.IconSize) * (photoWidth / photoHeight);
                k = CalculateResolutionScaling(control.IconSize);
            }
            return photoHeight >= photoWidth ? Tuple.Create(m, k) : Tuple.Create(k, m);
        }
        #endregion
    }
}
