/*
 * Renders the Garlarel bordered Entry, Editor and DatePicker with their Android renderers and
 * checks what lands on the native control: border drawable and stroke, padding, margins, gravity,
 * keyboard settings and the compound icon. StartApp must run first in each test, because sizes are
 * scaled from the laid-out main page. Render hands an element to its renderer and returns the
 * control, and Icon builds PNG sources of a given size. Plain Xamarin elements and removed
 * elements are expected to be left alone.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Garlarel.Forms.Android.Renderers;
using Garlarel.Forms.Enums;
using SkiaSharp;
using SolroNo.Host;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;
using AColor = Android.Graphics.Color;
using Bordered = Garlarel.Forms.Controls;

namespace SolroNo.Tests
{
    /// <summary>
    /// The Garlarel renderers (002) on the stand-in Android: what each sets on its native control.
    /// They scale by Application.Current.MainPage, so each test starts an Application of its own.
    /// </summary>
    [Collection("XamarinForms")]
    public class GarlarelRendererTests
    {
        [Fact]
        public void EntryDrawsLineBorderPaddingAndIconAtStart()
        {
            StartApp(400, 800);
            var entry = new Bordered.Entry { BorderColor = Color.Red, BorderWidth = 2, Padding = 10, IconSize = 20, Icon = Icon(16, 24) };
            var control = Render(new EntryRenderer(new Context()), entry);

            // Ratio 2: stroke 2*2.75*2, padding (int)((10+3.5)*2*1.35) on both sides.
            var border = Assert.IsType<ShapeDrawable>(control.Background);
            Assert.IsType<RectShape>(border.Shape);
            Assert.Equal(Android.Graphics.Paint.Style.Stroke, border.Paint.GetStyle());
            Assert.Equal(11f, border.Paint.StrokeWidth);
            Assert.Equal(new AColor(255, 0, 0, 255), border.Paint.Color);
            // Only the left and right sides are padded; top and bottom stay 0.
            Assert.Equal((36, 0, 36, 0), Padding(control));
            Assert.Equal(GravityFlags.CenterVertical, control.Gravity);

            // IconSize is drawn as 23, so the 16x24 icon is 46*1.5 wide and 69*1.5 high.
            var drawables = control.GetCompoundDrawables();
            var icon = Assert.IsType<BitmapDrawable>(drawables[0]);
            // 46*1.5 is 69, and 69*1.5 is 103.5, truncated to 103.
            Assert.Equal((69, 103), (icon.Bitmap.Width, icon.Bitmap.Height));
            // An icon at the start leaves the end slot empty.
            Assert.Null(drawables[2]);
            Assert.Equal(20, control.CompoundDrawablePadding);
        }

        [Fact]
        public void EditorSetsMarginsPaddingAndIconAtEnd()
        {
            StartApp(750, 500);
            var editor = new Bordered.Editor { BorderColor = Color.Blue, Padding = 6, IconSize = 20, Icon = Icon(20, 20), IconHorizontalAlignment = IconHorizontalAlignment.End };
            var renderer = new EditorRenderer(new Context());
            var control = Render(renderer, editor);

            // Ratio 1.5 (landscape): stroke 1*2.75*1.5; margins take the raw Padding.
            var border = Assert.IsType<ShapeDrawable>(control.Background);
            Assert.Equal(4.125f, border.Paint.StrokeWidth);
            Assert.Equal(new AColor(0, 0, 255, 255), border.Paint.Color);
            var margins = Assert.IsType<ViewGroup.MarginLayoutParams>(control.LayoutParameters);
            // The renderer exposes the same MarginLayoutParams object it set on the control.
            Assert.Same(margins, renderer.LayoutParameters);
            Assert.Equal((6, 6, 6, 6), (margins.LeftMargin, margins.TopMargin, margins.RightMargin, margins.BottomMargin));
            Assert.Equal((15, 0, 15, 0), Padding(control));

            var drawables = control.GetCompoundDrawables();
            var icon = Assert.IsType<BitmapDrawable>(drawables[2]);
            // At ratio 1.5 the icon size of 20 becomes 30, so the square icon is 30*1.5 = 45 each
            // way.
            Assert.Equal((45, 45), (icon.Bitmap.Width, icon.Bitmap.Height));
            // An icon at the end leaves the start slot empty.
            Assert.Null(drawables[0]);
            Assert.Equal(9, control.CompoundDrawablePadding);
        }

        [Fact]
        public void DatePickerDrawsLineBorderWidensMarginAndPlacesIcon()
        {
            StartApp(900, 600);
            var picker = new Bordered.DatePicker { BorderColor = Color.FromRgb(0, 255, 0), BorderWidth = 3, Padding = 4, Icon = Icon(20, 20) };
            var control = Render(new DatePickerRenderer(new Context()), picker);

            var border = Assert.IsType<ShapeDrawable>(control.Background);
            // Same landscape ratio as the editor: 3*2.75*1.5 = 12.375.
            Assert.Equal(12.375f, border.Paint.StrokeWidth);
            Assert.Equal(new AColor(0, 255, 0, 255), border.Paint.Color);
            // The date picker widens the element's own margin, on the left and right only.
            Assert.Equal(new Thickness(1, 0, 1, 0), picker.Margin);
            Assert.Equal((18, 0, 18, 0), Padding(control));
            Assert.Equal(GravityFlags.CenterVertical, control.Gravity);

            var icon = Assert.IsType<BitmapDrawable>(control.GetCompoundDrawables()[0]);
            Assert.Equal((51, 51), (icon.Bitmap.Width, icon.Bitmap.Height));
            Assert.Equal(6, control.CompoundDrawablePadding);
        }

        [Fact]
        public void NoneBorderGivesTransparentBackground()
        {
            StartApp(400, 800);
            var entry = Render(new EntryRenderer(new Context()), new Bordered.Entry { BorderStyle = BorderStyle.None });
            var editor = Render(new EditorRenderer(new Context()), new Bordered.Editor { BorderStyle = BorderStyle.None });

            // BorderStyle.None replaces the border with a transparent ColorDrawable.
            Assert.Equal(AColor.Transparent, Assert.IsType<ColorDrawable>(entry.Background).Color);
            Assert.Equal(AColor.Transparent, Assert.IsType<ColorDrawable>(editor.Background).Color);
        }

        [Fact]
        public void EditorLineModesSetTheKeyboard()
        {
            StartApp(400, 800);
            (ImeAction, InputTypes, int, bool) Keyboard(LineMode mode)
            {
                // Each mode gets a fresh renderer, so settings from one mode cannot carry into the
                // next.
                var control = Render(new EditorRenderer(new Context()), new Bordered.Editor { LineMode = mode });
                return (control.ImeOptions, control.InputType, control.MaxLines, control.HorizontallyScrolling);
            }
            // A newly made FormsEditText supplies the default keyboard settings to compare
            // against.
            var untouched = new Xamarin.Forms.Platform.Android.FormsEditText(new Context());

            // Multiple and SingleEmail both set Done, 100 lines and no horizontal scrolling, and
            // differ only in input type.
            Assert.Equal((ImeAction.Done, InputTypes.TextFlagCapWords, 100, false), Keyboard(LineMode.Multiple));
            Assert.Equal((ImeAction.Done, InputTypes.TextVariationEmailAddress, 100, false), Keyboard(LineMode.SingleEmail));
            // SingleText leaves every keyboard setting at its default.
            Assert.Equal((untouched.ImeOptions, untouched.InputType, untouched.MaxLines, untouched.HorizontallyScrolling), Keyboard(LineMode.SingleText));
        }

        [Fact]
        public void ZeroPaddingIsSkippedByTheDatePickerOnly()
        {
            StartApp(400, 800);
            var picker = Render(new DatePickerRenderer(new Context()), new Bordered.DatePicker { Padding = 0, BorderWidth = 2 });
            var entry = Render(new EntryRenderer(new Context()), new Bordered.Entry { Padding = 0, BorderWidth = 2 });

            // With zero padding, the date picker sets no padding at all, whatever the border
            // width.
            Assert.Equal((0, 0, 0, 0), Padding(picker));
            // The entry still pads for its border: (int)(3.5*2*1.35) on each side.
            Assert.Equal((9, 0, 9, 0), Padding(entry));
        }

        [Fact]
        public void PlainOrRemovedElementsAreLeftToTheBaseRenderer()
        {
            StartApp(400, 800);
            // Plain Xamarin.Forms elements get no background from these renderers.
            Assert.Null(Render(new EntryRenderer(new Context()), new Xamarin.Forms.Entry()).Background);
            Assert.Null(Render(new EditorRenderer(new Context()), new Xamarin.Forms.Editor()).Background);
            Assert.Null(Render(new DatePickerRenderer(new Context()), new Xamarin.Forms.DatePicker()).Background);

            // A removed element leaves the control as it was drawn.
            var entry = new EntryRenderer(new Context());
            var editor = new EditorRenderer(new Context());
            var picker = new DatePickerRenderer(new Context());
            Render(entry, new Bordered.Entry());
            Render(editor, new Bordered.Editor());
            Render(picker, new Bordered.DatePicker());
            entry.SetElement(null);
            editor.SetElement(null);
            picker.SetElement(null);
            Assert.IsType<ShapeDrawable>(entry.Control.Background);
        }

        [Fact]
        public void WideIconIsDrawnWide()
        {
            StartApp(400, 800);
            var entry = Render(new EntryRenderer(new Context()), new Bordered.Entry { IconSize = 20, Icon = Icon(24, 16) });
            var editor = Render(new EditorRenderer(new Context()), new Bordered.Editor { IconSize = 20, Icon = Icon(24, 16) });

            // The short side is the scaled size (23*2 and 20*2), the long side 1.5 times it, both then * 1.5.
            Assert.Equal((103, 69), Size(entry.GetCompoundDrawables()[0]));
            // Entry: 23*2 = 46 short and 69 long, times 1.5 gives 69 and 103. Editor: 20*2 = 40
            // short and 60 long, times 1.5 gives 60 and 90.
            Assert.Equal((90, 60), Size(editor.GetCompoundDrawables()[0]));
        }

        [Fact]
        public void IconThatCannotBeDecodedIsNotPlaced()
        {
            StartApp(400, 800);
            // Three bytes are not an image, so decoding fails.
            var broken = new StreamImageSource { Stream = _ => Task.FromResult<Stream>(new MemoryStream(new byte[] { 1, 2, 3 })) };

            // When the icon fails to decode, no renderer places a drawable in any slot.
            Assert.All(Render(new EntryRenderer(new Context()), new Bordered.Entry { Icon = broken }).GetCompoundDrawables(), Assert.Null);
            Assert.All(Render(new EditorRenderer(new Context()), new Bordered.Editor { Icon = broken }).GetCompoundDrawables(), Assert.Null);
            Assert.All(Render(new DatePickerRenderer(new Context()), new Bordered.DatePicker { Icon = broken }).GetCompoundDrawables(), Assert.Null);
        }

        static (int, int) Size(Drawable icon)
        {
            // Fails the test unless the icon is a BitmapDrawable.
            var bitmap = Assert.IsType<BitmapDrawable>(icon).Bitmap;
            return (bitmap.Width, bitmap.Height);
        }

        /// <summary>
        /// Gives the renderer its element as the platform would and returns the native control.
        /// </summary>
        static TNative Render<TElement, TNative>(Xamarin.Forms.Platform.Android.ViewRenderer<TElement, TNative> renderer, TElement element)
            where TElement : Xamarin.Forms.View
            where TNative : Android.Views.View
        {
            // Control is read only after SetElement, once the renderer has applied the element.
            renderer.SetElement(element);
            return renderer.Control;
        }

        static (int, int, int, int) Padding(EditText control)
        {
            return (control.PaddingLeft, control.PaddingTop, control.PaddingRight, control.PaddingBottom);
        }

        /// <summary>
        /// A PNG of the given size whose stream is ready at once, so the renderer places it before
        /// SetElement returns.
        /// </summary>
        static ImageSource Icon(int width, int height)
        {
            // The bitmap is disposed after encoding, and the PNG bytes outlive it.
            using (var bitmap = new SKBitmap(width, height))
            {
                bitmap.Erase(SKColors.Teal);
                var png = SKImage.FromBitmap(bitmap).Encode(SKEncodedImageFormat.Png, 100).ToArray();
                // Each read gets a new MemoryStream over the same bytes, so every load starts at
                // position 0.
                return new StreamImageSource { Stream = _ => Task.FromResult<Stream>(new MemoryStream(png)) };
            }
        }

        /// <summary>
        /// Starts an Application off-device whose main page is laid out at the given size.
        /// </summary>
        static void StartApp(double width, double height)
        {
            // Platform services and system resources are set up before any element is created, so
            // the renderers can run here.
            Device.PlatformServices = new PhonePlatform();
            DependencyService.Register<ISystemResourcesProvider, PhonePlatform.SystemResources>();
            var page = new ContentPage();
            // Constructing the Application makes it Application.Current, which is where the
            // renderers find the main page.
            new Application { MainPage = page };
            // Laying out the page gives it the width and height from which the scale ratio is
            // taken.
            page.Layout(new Rectangle(0, 0, width, height));
        }
    }
}
