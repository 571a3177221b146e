using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace Obroria.Models
{
    /// <summary>
    /// Used to create the inward pulse circle for the progress wheel.
    /// </summary>
    public class LargeInwardPulseCircle : PulseCircle
    {
        /// <summary>
        /// Fades in: alpha climbs from 0 toward 0.1 while the circle shrinks.
        /// </summary>
        private float _initialPulseAlpha = 0.0f;
        private float _endingPulseAlpha = 0.1f;

        /// <summary>
        /// Creates the pulse circle for the progress wheel (inward, towards the middle).
        /// </summary>
        /// <param name="initialCircleRadius">The circles initial radius.</param>
        /// <param name="endingCircleRadius">The radius it should end with.</param>
        /// <param name="delay">Used for when the pulses should be out of phase.</param>
        public LargeInwardPulseCircle(
            float initialCircleRadius,
            float endingCircleRadius,
            int delay)
        {
            InitialCircleRadius = initialCircleRadius;
            EndingCircleRadius = endingCircleRadius;
            InitialPulseAlpha = _initialPulseAlpha;
            EndingPulseAlpha = _endingPulseAlpha;
            Delay = delay;

            // Magic number determined from testing to create an animation with the correct speed.
            int magicNumberIncrements = 40;

            // Radius step per frame. Going from 100 down to 60 moves 1 unit per frame and reaches
            // the end after 40 frames.
            IncrementRate = (initialCircleRadius - endingCircleRadius) / magicNumberIncrements;

            // Alpha step is 0.1 / (40 / 3), about 0.0075, so the fade-in completes in about 14
            // frames, the first third of the shrink.
            FadeOutIncrementRate = (this._endingPulseAlpha - this._initialPulseAlpha) / (magicNumberIncrements * .33333333f);
        }

        /// <summary>
        /// Draws the pulse onto the sKCanvasView.
        /// </summary>
        /// <param name="sKCanvasView">The canvas that we are drawing on to.</param>
        /// <param name="repeat">If this animation should repeat or not.</param>
        public override void DrawPulse(SKCanvas sKCanvasView, bool repeat = true)
        {
            // Each call while Delay is positive draws nothing and counts down one frame,
            // offsetting this pulse from the others.
            if (Delay == 0)
            {
                // Restarts only after the radius has passed the end, and only when repeating.
                if (NewCircleRadius < EndingCircleRadius && repeat == true)
                {
                    NewCircleRadius = InitialCircleRadius;
                    PulseAlpha = _initialPulseAlpha;
                }
                NewCircleRadius -= IncrementRate;
                if (PulseAlpha < EndingPulseAlpha)
                {
                    PulseAlpha += FadeOutIncrementRate;
                }
                SKPaintPulseCircle = new SKPaint
                {
                    Style = SKPaintStyle.Fill,
                    IsAntialias = true,
                    Color = new Color(.28, .68, .91, PulseAlpha).ToSKColor()
                };

                using (SKPaintPulseCircle)
                {
                    sKCanvasView.DrawCircle(
                        0,                      // x position
                        0,                      // y position
                        NewCircleRadius,        // radius
                        SKPaintPulseCircle);    // paint
                }
            }
            else
            {
                Delay--;
            }
        }
    }
}
