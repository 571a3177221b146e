/*
 * Paints a two-colour linear gradient behind a GradientContentView, optionally clipped to rounded
 * corners. OnElementChanged turns drawing on, and OnDraw then reads the element's colours, corner
 * radius and direction on each pass. It fills the view with the gradient and then hands the canvas
 * to the base renderer.
 */
using Android.Content;
using Android.Graphics;
using Obroria.Controls;
using Obroria.Droid.CustomRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(GradientContentView), typeof(GradientContentViewRenderer))]
namespace Obroria.Droid.CustomRenderers
{
    public class GradientContentViewRenderer : ViewRenderer
    {
        public GradientContentViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.View> e)
        {
            base.OnElementChanged(e);
            
            if (e.OldElement != null)
            {
                return;
            }
            // ViewGroups skip OnDraw by default, so without clearing this flag the gradient would
            // never be painted.
            SetWillNotDraw(false);
        }

        protected override void OnDraw(Canvas canvas)
        {
            var contentViewElement = Element as GradientContentView;

            // Paired with Restore below so the rounded clip limits only the gradient and is gone
            // before base.OnDraw runs.
            canvas.Save();

            if (contentViewElement.CornerRadius > 0)
            {
                // Converts the radius from dp to pixels; for example, 8 at a density of 2 gives 16
                // px.
                var roundedCorner = Android.Util.TypedValue.ApplyDimension(Android.Util.ComplexUnitType.Dip, (float)contentViewElement.CornerRadius, Context.Resources.DisplayMetrics);

                RectF rect = new RectF(0, 0, Width, Height);
                Path path = new Path();
                path.Reset();
                path.AddRoundRect(rect, roundedCorner, roundedCorner, Path.Direction.Cw);
                path.Close();
                canvas.ClipPath(path);
            }

            var startColor = contentViewElement.GradientStartColor.ToAndroid();
            var endColor = contentViewElement.GradientEndColor.ToAndroid();

            LinearGradient gradient;

            // Horizontal runs left to right along the vertical midline, and anything else runs top
            // to bottom; Clamp holds the end colours past the line's ends.
            if (contentViewElement.Direction == GradientDirection.Horizontal)
                gradient = new LinearGradient(0, Height / 2, Width, Height / 2, startColor, endColor, Android.Graphics.Shader.TileMode.Clamp);
            else
                gradient = new LinearGradient(Width / 2, 0, Width / 2, Height, startColor, endColor, Android.Graphics.Shader.TileMode.Clamp);

            var paint = new Paint() { Dither = true };
            paint.SetShader(gradient);

            // DrawPaint fills the whole current clip, which is the rounded rectangle when a radius
            // was set.
            canvas.DrawPaint(paint);
            canvas.Restore();

            base.OnDraw(canvas);
        }
    }
}
