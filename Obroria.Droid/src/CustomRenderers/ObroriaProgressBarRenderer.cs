/*
 * Swaps a progress bar's fill for a rounded rectangle painted with a multi-stop horizontal
 * gradient and keeps the fill's width in step with the progress. OnElementChanged builds the
 * drawable and its shader factory once for a new element. The factory rebuilds the gradient
 * whenever the drawable is resized. OnLayout and changes to Progress both call
 * UpdateProgressDrawable, which sets the drawable's bounds to the progress fraction of the view
 * width, so the gradient is laid out over the filled part only.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Obroria.Controls;
using Obroria.Droid.CustomRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(ObroriaProgressBar), typeof(ObroriaProgressBarRenderer))]
namespace Obroria.Droid.CustomRenderers
{
    public class ObroriaProgressBarRenderer : ProgressBarRenderer
    {
        public ObroriaProgressBarRenderer(Context context) : base(context)
        {
        }

        /// <summary>
        /// Android calls Resize with the drawable's current size, so each change in bounds yields a
        /// gradient spanning the new width.
        /// </summary>
        class ProgressBarShaderFactory : Android.Graphics.Drawables.ShapeDrawable.ShaderFactory
        {
            private ObroriaProgressBar _progressBar;

            public ProgressBarShaderFactory(ObroriaProgressBar progressBar) : base()
            {
                _progressBar = progressBar;
            }

            public override Android.Graphics.Shader Resize(int width, int height)
            {
                int[] grandientArray = _progressBar.GradientArray.Select(g => (int)g.ToAndroid()).ToArray();

                // A null positions array spreads the colours evenly; Mirror reflects the pattern
                // beyond the ends.
                return new LinearGradient(0, height / 2, width, height / 2, grandientArray, null, Shader.TileMode.Mirror);
            }
        }

        protected override void OnElementChanged(ElementChangedEventArgs<ProgressBar> e)
        {
            base.OnElementChanged(e);
            
            if (e.OldElement != null)
            {
                return;
            }

            var obroriaBar = (ObroriaProgressBar)e.NewElement;

            float leftCorner = (float)(obroriaBar.LeftCornerRadius * 2);
            float rightCorner = (float)(obroriaBar.RightCornerRadius * 2);

            // The eight radii are x/y pairs for the top-left, top-right, bottom-right and
            // bottom-left corners, so the left radius fills the first and last pairs and the right
            // radius fills the middle two.
            var shapeDrawable = new Android.Graphics.Drawables.ShapeDrawable(
                new Android.Graphics.Drawables.Shapes.RoundRectShape(
                    new float[] { leftCorner, leftCorner, rightCorner, rightCorner, rightCorner, rightCorner, leftCorner, leftCorner }, null, null));

            shapeDrawable.SetShaderFactory(new ProgressBarShaderFactory(obroriaBar));

            Control.ProgressDrawable = shapeDrawable;

            // ScaleY thickens the bar only visually; 2.0 doubles its drawn height without changing
            // its layout height.
            Control.ScaleY = (float)obroriaBar.HeightMultiplier;

            // Tints the track that shows behind the unfilled part with the element's background
            // colour.
            Control.ProgressBackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(obroriaBar.BackgroundColor.ToAndroid());
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);
            UpdateProgressDrawable();
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == ProgressBar.ProgressProperty.PropertyName)
            {
                UpdateProgressDrawable();
            }
        }

        private void UpdateProgressDrawable()
        {
            // Casting to double avoids integer division; for example, Progress 2500 of Max 10000
            // on a 400 px view gives a fill 100 px wide.
            Control.ProgressDrawable.SetBounds(0, 0, (int)((double)Control.Progress / (double)Control.Max * (double)Width), Height);
        }
    }
}
