// Stand-in for SkiaSharp.Views.Forms' SKCanvasView (the package is not available from the package
// registry here, and Xamarin.Forms has no renderer on this machine). InvalidateSurface paints at
// once on a real SkiaSharp raster surface the size of the view in device pixels (size times the
// display density, as on a phone) and keeps the painted image in LastSnapshot.
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
    /// <summary>
    /// A view whose content is drawn by PaintSurface handlers.
    /// </summary>
    public class SKCanvasView : View
    {
        /// <summary>
        /// Size in device-independent units used when the view has neither a layout size nor a request.
        /// </summary>
        const double DefaultSize = 360;

        /// <summary>
        /// Raised with a fresh surface each time the view is painted.
        /// </summary>
        public event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;

        /// <summary>
        /// The image left on the surface by the last paint, or null before the first.
        /// </summary>
        public SKImage LastSnapshot { get; private set; }

        /// <summary>
        /// Paints the view: makes a surface of the view's size, raises PaintSurface with it and
        /// keeps the result in LastSnapshot. A view no layout has sized yet is first laid out at
        /// that size, as a phone's layout pass would, so its Bounds match the surface.
        /// </summary>
        public void InvalidateSurface()
        {
            var density = DeviceDisplay.MainDisplayInfo.Density;
            var width = SizeOf(Width, WidthRequest);
            var height = SizeOf(Height, HeightRequest);
            if (Width <= 0 || Height <= 0)
            {
                Layout(new Rectangle(0, 0, width, height));
            }
            var info = new SKImageInfo((int)Math.Ceiling(width * density), (int)Math.Ceiling(height * density));
            using (var surface = SKSurface.Create(info))
            {
                PaintSurface?.Invoke(this, new SKPaintSurfaceEventArgs(surface, info));
                LastSnapshot = surface.Snapshot();
            }
        }

        /// <summary>
        /// The laid-out size if there is one, else the requested size, else the default.
        /// </summary>
        static double SizeOf(double laidOut, double requested)
        {
            return laidOut > 0 ? laidOut : requested > 0 ? requested : DefaultSize;
        }
    }
}
