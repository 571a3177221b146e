// Stand-in for SkiaSharp.Views.Forms: a Forms view that paints through SkiaSharp. Each InvalidateSurface,
// and each new size, paints a raster surface of the view's size through OnPaintSurface and PaintSurface.
using System;
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
    public class SKCanvasView : View
    {
        public event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;

        /// <summary>The size in pixels of the surface; one pixel a view unit here.</summary>
        public SKSize CanvasSize => new SKSize((float)Math.Ceiling(Math.Max(Width, 0)), (float)Math.Ceiling(Math.Max(Height, 0)));

        public void InvalidateSurface()
        {
            var info = new SKImageInfo((int)CanvasSize.Width, (int)CanvasSize.Height);
            if (info.Width <= 0 || info.Height <= 0)
                return;
            using (var surface = SKSurface.Create(info))
            {
                OnPaintSurface(new SKPaintSurfaceEventArgs(surface, info));
                surface.Canvas.Flush();
            }
        }

        protected virtual void OnPaintSurface(SKPaintSurfaceEventArgs e) => PaintSurface?.Invoke(this, e);

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            InvalidateSurface();
        }
    }
}
