// Stand-in for Mono.Android's Android.Graphics Color, Paint and Bitmap (no Android workload here).
// Bitmap holds real pixels decoded and scaled with SkiaSharp.
using SkiaSharp;

namespace Android.Graphics
{
    /// <summary>
    /// An ARGB colour with 8 bits per channel.
    /// </summary>
    public struct Color
    {
        public Color(int r, int g, int b, int a)
        {
            R = (byte)r;
            G = (byte)g;
            B = (byte)b;
            A = (byte)a;
        }

        public static Color Transparent => new Color(0, 0, 0, 0);

        public byte R { get; }
        public byte G { get; }
        public byte B { get; }
        public byte A { get; }
    }

    /// <summary>
    /// How a drawable's shape is painted: style, stroke width and colour (opaque black fill until set).
    /// </summary>
    public class Paint
    {
        private Style style = Style.Fill;

        /// <summary>
        /// Fill paints the inside of a shape, Stroke only its outline.
        /// </summary>
        public sealed class Style
        {
            public static readonly Style Fill = new Style("FILL");
            public static readonly Style Stroke = new Style("STROKE");

            private readonly string name;

            private Style(string name)
            {
                this.name = name;
            }

            public override string ToString()
            {
                return name;
            }
        }

        public float StrokeWidth { get; set; }

        public Color Color { get; set; } = new Color(0, 0, 0, 255);

        public void SetStyle(Style style)
        {
            this.style = style;
        }

        public Style GetStyle()
        {
            return style;
        }
    }

    /// <summary>
    /// An image in memory.
    /// </summary>
    public sealed class Bitmap
    {
        internal Bitmap(SKBitmap pixels)
        {
            Pixels = pixels;
        }

        internal SKBitmap Pixels { get; }

        public int Width => Pixels.Width;

        public int Height => Pixels.Height;

        /// <summary>
        /// A copy of the source resized to the given size; filter smooths the scaled pixels.
        /// </summary>
        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
        {
            var info = new SKImageInfo(dstWidth, dstHeight, src.Pixels.ColorType, src.Pixels.AlphaType);
            return new Bitmap(src.Pixels.Resize(info, filter ? SKFilterQuality.Medium : SKFilterQuality.None));
        }
    }
}
