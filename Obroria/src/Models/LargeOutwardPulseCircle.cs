using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace Obroria.Models
{
    /// <summary>
    /// Used to creat the large, outward circle for the progress wheel.
    /// </summary>
    public class LargeOutwardPulseCircle : PulseCircle
    {
        /// <summary>
        /// Number of frames to hold full alpha before fading starts; it is restored on every
        /// restart.
        /// </summary>
        private int _currentFadeOutDelay;
        private readonly int _totalFadeoutDelay;

        private readonly float _initialPulseAlpha = 0.1f;
        private readonly float _endingPulseAlpha = 0.0f;

        /// <summary>
        /// Creates the pulse circle for the progress wheel (outward, away from the middle).
        /// </summary>
        /// <param name="initialCircleRadius">The circles initial radius.</param>
        /// <param name="endingCircleRadius">The radius it should end with.</param>
        /// <param name="delay">Used for when the pulses should be out of phase.</param>
        public LargeOutwardPulseCircle(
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

            // Grows: with 100 to 140, the radius rises 1 unit per frame over 40 frames.
            IncrementRate = (endingCircleRadius - initialCircleRadius) / magicNumberIncrements;

            // Magic number determined from testing to create an animation with the correct speed.
            int magicNumberIncrementsBreathing = 80;

            // Assigned after IncrementRate, so this value wins. The setter divides by 4 again, so
            // 100 to 140 gives 40 / 80 / 4 = 0.125 per breathing frame.
            BreathingIncrementRate = ((endingCircleRadius
                                       - initialCircleRadius)
                                      / magicNumberIncrementsBreathing);

            FadeOutIncrementRate = (this._initialPulseAlpha - this._endingPulseAlpha) / (magicNumberIncrements * .33333333f);

            // (int)(40 × 0.667) = 26 frames at full alpha, then about 14 frames fading at 0.0075
            // each. The pulse is gone as the radius reaches its end.
            _totalFadeoutDelay = (int)(magicNumberIncrements * .66666666666f);
            _currentFadeOutDelay = _totalFadeoutDelay;
        }

        /// <summary>
        /// Draws the pulse onto the sKCanvasView.
        /// </summary>
        /// <param name="sKCanvasView">The canvas that we are drawing on to.</param>
        /// <param name="repeat">If this animation should repeat or not.</param>
        public override void DrawPulse(SKCanvas sKCanvasView, bool repeat = true)
        {
            if (Delay == 0)
            {
                if (NewCircleRadius > EndingCircleRadius && repeat == true)
                {
                    NewCircleRadius = InitialCircleRadius;
                    PulseAlpha = _initialPulseAlpha;
                    _currentFadeOutDelay = _totalFadeoutDelay;
                }
                NewCircleRadius += IncrementRate;
                // Alpha holds until the delay reaches 0, then falls each frame.
                if (_currentFadeOutDelay == 0)
                {
                    if (PulseAlpha > EndingPulseAlpha)
                    {
                        PulseAlpha -= FadeOutIncrementRate;
                    }
                }
                else
                {
                    _currentFadeOutDelay--;
                }
                // A fresh paint is made each frame and disposed right after the draw, so
                // SKPaintPulseCircle must not be used outside this block.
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
