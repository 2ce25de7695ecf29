/*
 * Sets up Xamarin.Forms with its own platform services so that elements can be made without a
 * phone, then lays out a page. It builds a Garlarel Entry with a line border, padding and a
 * one-colour PNG icon drawn with SkiaSharp, and hands the Entry to the Garlarel Android
 * EntryRenderer. It waits for the icon to load, then reads back the native control's background,
 * padding, gravity and compound drawables and prints them through Describe and Hex. It also prints
 * the element's icon size and margin.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics.Drawables;
using Garlarel.Forms.Enums;
using SkiaSharp;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GarlarelEntry
{
    /// <summary>
    /// Renders a Garlarel Entry with a line border and an icon through its Android renderer on the
    /// stand-in Android, and prints what the renderer set on the native control.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            Device.PlatformServices = new PlatformServices();
            // Registered before the Application is made, because the Application constructor looks
            // up system resources through this service.
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            var page = new ContentPage();
            // Not stored: the constructor makes it Application.Current, and setting MainPage makes
            // the page its child.
            new Application { MainPage = page };
            // Gives the page 400 by 800 bounds, which the first printed line reports as its width
            // and height.
            page.Layout(new Rectangle(0, 0, 400, 800));

            // The icon is 16 by 24 while IconSize asks for 20, so the printed bitmap size shows
            // how the renderer sizes the image.
            var entry = new Garlarel.Forms.Controls.Entry
            {
                BorderStyle = BorderStyle.Line,
                BorderColor = Color.SteelBlue,
                BorderWidth = 2,
                Padding = 10,
                Icon = ImageSource.FromStream(() => new MemoryStream(Icon(16, 24))),
                IconSize = 20
            };
            // Control stays null until SetElement runs OnElementChanged, which makes the
            // FormsEditText for the first element.
            var renderer = new Garlarel.Forms.Android.Renderers.EntryRenderer(new Context());
            renderer.SetElement(entry);
            var control = renderer.Control;
            // The icon is placed once the image has loaded.
            SpinWait.SpinUntil(() => control.GetCompoundDrawables()[0] != null, TimeSpan.FromSeconds(5));

            Console.WriteLine($"main page {page.Width}x{page.Height}; entry: line border {entry.BorderWidth}, padding {entry.Padding}, 16x24 icon at the start");
            Console.WriteLine($"background: {Describe(control.Background)}");
            Console.WriteLine($"padding (left, top, right, bottom): {control.PaddingLeft}, {control.PaddingTop}, {control.PaddingRight}, {control.PaddingBottom}");
            Console.WriteLine($"gravity: {control.Gravity}");
            // Follows the order GetCompoundDrawables returns (left, top, right, bottom), so index
            // i names the side; empty sides are skipped.
            var sides = new[] { "left", "top", "right", "bottom" };
            var drawables = control.GetCompoundDrawables();
            for (int i = 0; i < drawables.Length; i++)
            {
                if (drawables[i] != null)
                {
                    Console.WriteLine($"compound drawable {sides[i]}: {Describe(drawables[i])}, padding {control.CompoundDrawablePadding}");
                }
            }
            Console.WriteLine($"element icon size now {entry.IconSize}, margin {entry.Margin.Left}, {entry.Margin.Top}, {entry.Margin.Right}, {entry.Margin.Bottom}");
        }

        static string Describe(Drawable drawable)
        {
            // Null matches no type pattern, so a missing drawable falls to default and prints
            // "none".
            switch (drawable)
            {
                case ShapeDrawable shape:
                    // Prints the shape's type name and the paint style through Style.ToString,
                    // which gives FILL or STROKE.
                    return $"{shape.Shape.GetType().Name} {shape.Paint.GetStyle()} width {shape.Paint.StrokeWidth} colour {Hex(shape.Paint.Color)}";
                case ColorDrawable color:
                    return $"colour {Hex(color.Color)}";
                case BitmapDrawable bitmap:
                    return $"bitmap {bitmap.Bitmap.Width}x{bitmap.Bitmap.Height}";
                default:
                    return "none";
            }
        }

        static string Hex(Android.Graphics.Color color)
        {
            // Alpha comes first, with two hex digits per channel; for example, new Color(255, 0,
            // 0, 255) (r, g, b, a) prints #FFFF0000.
            return $"#{color.A:X2}{color.R:X2}{color.G:X2}{color.B:X2}";
        }

        /// <summary>
        /// A PNG of one colour at the given size.
        /// </summary>
        static byte[] Icon(int width, int height)
        {
            // Disposing the bitmap after encoding is fine, because the PNG bytes are copied into a
            // new array first.
            using (var bitmap = new SKBitmap(width, height))
            {
                bitmap.Erase(SKColors.SteelBlue);
                // Each time the image source opens its stream, this array is wrapped in a new
                // MemoryStream.
                return SKImage.FromBitmap(bitmap).Encode(SKEncodedImageFormat.Png, 100).ToArray();
            }
        }

        /// <summary>
        /// The resources the phone's system gives an application: none here.
        /// </summary>
        class SystemResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources()
            {
                // An empty dictionary, so the Application gets no system styles.
                return new ResourceDictionary();
            }
        }

        /// <summary>
        /// What Xamarin.Forms asks of the platform, answered for a program without a phone: it says
        /// Android and runs main-thread work at once.
        /// </summary>
        class PlatformServices : IPlatformServices
        {
            /// <summary>
            /// Every member except RuntimePlatform, RequestedTheme and GetAssemblies throws
            /// NotSupportedException, so any Xamarin.Forms path that needs timers, main-thread
            /// dispatch, hashing, named sizes or URI streams fails at once.
            /// </summary>
            public bool IsInvokeRequired => throw new NotSupportedException();
            public OSAppTheme RequestedTheme => OSAppTheme.Unspecified;
            public string RuntimePlatform => Device.Android;
            public void BeginInvokeOnMainThread(Action action) => throw new NotSupportedException();
            /// <summary>
            /// Returns the assemblies loaded in the current domain.
            /// </summary>
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            public Ticker CreateTicker() => throw new NotSupportedException();
            public string GetHash(string input) => throw new NotSupportedException();
            public string GetMD5Hash(string input) => throw new NotSupportedException();
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => throw new NotSupportedException();
            public Color GetNamedColor(string name) => throw new NotSupportedException();
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
            public void OpenUriAction(Uri uri) => throw new NotSupportedException();
            public void StartTimer(TimeSpan interval, Func<bool> callback) => throw new NotSupportedException();
            public void QuitApplication() => throw new NotSupportedException();
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => throw new NotSupportedException();
        }
    }
}
