// Stand-in for SkiaSharp.Views.Forms (not served here): a Forms view that, on InvalidateSurface,
// draws its PaintSurface handlers onto a real SKSurface of its size and keeps the result.
using System;
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
    public class SKPaintSurfaceEventArgs : EventArgs
    {
        public SKPaintSurfaceEventArgs(SKSurface surface, SKImageInfo info)
        {
            Surface = surface;
            Info = info;
        }

        public SKSurface Surface { get; }

        public SKImageInfo Info { get; }
    }

    public class SKCanvasView : View
    {
        public event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;

        /// <summary>
        /// What the last InvalidateSurface drew, null before the first one.
        /// </summary>
        public SKImage Snapshot { get; private set; }

        public void InvalidateSurface()
        {
            var info = new SKImageInfo((int)Math.Max(1, Math.Ceiling(Width)), (int)Math.Max(1, Math.Ceiling(Height)));
            using (var surface = SKSurface.Create(info))
            {
                PaintSurface?.Invoke(this, new SKPaintSurfaceEventArgs(surface, info));
                Snapshot = surface.Snapshot();
            }
        }
    }
}
