// Stand-in for Mono.Android's Android.Graphics.Drawables and .Shapes (no Android workload here):
// the drawables a renderer makes keep what they were made with, for reading.
using Android.Content.Res;

namespace Android.Graphics.Drawables
{
    /// <summary>
    /// Something that can be drawn as a view's background or beside its text.
    /// </summary>
    public abstract class Drawable
    {
    }

    /// <summary>
    /// Draws a shape with its own paint.
    /// </summary>
    public class ShapeDrawable : Drawable
    {
        public ShapeDrawable(Shapes.Shape s)
        {
            Shape = s;
        }

        public Shapes.Shape Shape { get; }

        public Paint Paint { get; } = new Paint();
    }

    /// <summary>
    /// Fills its bounds with one colour.
    /// </summary>
    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }
    }

    /// <summary>
    /// Draws a bitmap at its own size.
    /// </summary>
    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Resources res, Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        public Bitmap Bitmap { get; }
    }
}

namespace Android.Graphics.Drawables.Shapes
{
    /// <summary>
    /// A geometric outline a ShapeDrawable draws.
    /// </summary>
    public abstract class Shape
    {
    }

    /// <summary>
    /// A rectangle filling the drawable's bounds.
    /// </summary>
    public class RectShape : Shape
    {
    }
}
