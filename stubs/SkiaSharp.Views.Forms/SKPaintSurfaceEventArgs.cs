// Stand-in for SkiaSharp.Views.Forms' SKPaintSurfaceEventArgs (the package is not available from
// the package registry here). Only the members the app uses.
using System;

namespace SkiaSharp.Views.Forms
{
    /// <summary>
    /// The surface an SKCanvasView hands to its PaintSurface handlers.
    /// </summary>
    public class SKPaintSurfaceEventArgs : EventArgs
    {
        public SKPaintSurfaceEventArgs(SKSurface surface, SKImageInfo info)
        {
            Surface = surface;
            Info = info;
        }

        /// <summary>
        /// The surface to draw on.
        /// </summary>
        public SKSurface Surface { get; }

        /// <summary>
        /// The surface's size (in pixels) and colour format.
        /// </summary>
        public SKImageInfo Info { get; }
    }
}
