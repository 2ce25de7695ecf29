// Stand-in for Xamarin.Forms.Platform.Android's ColorExtensions and StreamImagesourceHandler (no
// Android workload here). Colours are converted channel by channel; images are decoded with SkiaSharp.
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using SkiaSharp;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// Converts Xamarin.Forms colours to Android ones.
    /// </summary>
    public static class ColorExtensions
    {
        /// <summary>
        /// Each channel from 0..1 to 0..255.
        /// </summary>
        public static global::Android.Graphics.Color ToAndroid(this Color self)
        {
            return new global::Android.Graphics.Color((int)(self.R * 255), (int)(self.G * 255), (int)(self.B * 255), (int)(self.A * 255));
        }
    }

    /// <summary>
    /// Loads the image of a StreamImageSource.
    /// </summary>
    public sealed class StreamImagesourceHandler
    {
        /// <summary>
        /// Reads the source's stream and decodes it at the image's own size; null if it cannot be
        /// decoded, as on Android.
        /// </summary>
        public async Task<global::Android.Graphics.Bitmap> LoadImageAsync(ImageSource imagesource, Context context)
        {
            using (var stream = await ((StreamImageSource)imagesource).Stream(CancellationToken.None))
            {
                var pixels = SKBitmap.Decode(stream);
                return pixels == null ? null : new global::Android.Graphics.Bitmap(pixels);
            }
        }
    }
}
