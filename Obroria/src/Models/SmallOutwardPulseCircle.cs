/*
 * Draws one frame of a small blue circle per call, growing its radius and lowering its alpha by
 * fixed steps so it reaches its end size and transparency after 13 draws.
 */
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace Obroria.Models
{
    public class SmallOutwardPulseCircle : PulseCircle
    {
        public SmallOutwardPulseCircle(float initialCircleRadius, float endingCircleRadius)
        {
            InitialCircleRadius = initialCircleRadius;
            EndingCircleRadius = endingCircleRadius;
            InitialPulseAlpha = _initialPulseAlpha;
            EndingPulseAlpha = _endingPulseAlpha;
            // Radii 10 to 36 give an IncrementRate of 2, and alpha 0.1 to 0 fades by about 0.0077
            // per draw.
            var defaultSegment = 13;
            IncrementRate = (endingCircleRadius - initialCircleRadius) / defaultSegment;
            FadeOutIncrementRate = (InitialPulseAlpha - EndingPulseAlpha) / defaultSegment;
        }

        /// <summary>
        /// Instance field initializers run before the constructor body, so these hold their values
        /// when the constructor copies them.
        /// </summary>
        float _initialPulseAlpha = 0.1f;
        float _endingPulseAlpha = 0f;

        public override void DrawPulse(SKCanvas sKCanvasView, bool repeat = false)
        {
            // The reset runs before the increment, so the first circle after a reset is
            // InitialCircleRadius plus one step.
            if (NewCircleRadius > EndingCircleRadius && repeat)
            {
                NewCircleRadius = InitialCircleRadius;
                PulseAlpha = _initialPulseAlpha;
            }
            NewCircleRadius += IncrementRate;
            PulseAlpha -= FadeOutIncrementRate;
            Color color = new Color(0.28f, 0.68f, 0.91, PulseAlpha);
            SKPaintPulseCircle = new SKPaint
            {
                Style = SKPaintStyle.Fill,
                IsAntialias = true,
                Color = color.ToSKColor(),
            };
            using (SKPaintPulseCircle)
            {
                // Drawn at the canvas origin, so the caller's transform sets its position.
                sKCanvasView.DrawCircle(0, 0, NewCircleRadius, SKPaintPulseCircle);
            }
        }

    }
}
