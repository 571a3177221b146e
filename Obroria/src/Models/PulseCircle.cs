/*
 * Holds the shared state of pulse circles drawn around the canvas origin with SkiaSharp: current
 * and target radius, alpha, per-step rates and a start delay. Subclasses set these values and
 * implement DrawPulse, and each call to it advances and draws one step. DrawBreathingPulse shrinks
 * and regrows a separate radius. Several setters write more than one field, so assignment order in
 * constructors matters.
 */
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace Obroria.Models
{
    /// <summary>
    /// This is the class for pulse circles to inherit from for the progress wheel.
    /// </summary>
    public abstract class PulseCircle
    {
        /// <summary>
        /// Signed bound of the breathing cycle; its sign flips at the end of each phase, which
        /// switches between shrinking and growing.
        /// </summary>
        private int _breathingTotalIncrements = 20;
        private int _breathingCurrentIncrements = 0;

        /// <summary>
        /// Used only by DrawBreathingPulse. Setting NewCircleRadius resets it, but setting
        /// InitialCircleRadius does not, because that setter writes _newCircleRadius directly.
        /// </summary>
        private float _shortBreathingPulseRadius;

        private float _pulseAlpha;
        private float _initialPulseAlpha;
        private float _endingPulseAlpha;

        private float _newCircleRadius;
        private float _initialCircleRadius;
        private float _endingCircleRadius;
        private int _delay;

        private float _incrementRate;
        private float _breathingIncrementRate;
        private float _fadeOutIncrementRate;

        private SKPaint _sKPaintPulseCircle;

        /// <summary>
        /// Draws the pulse in it's extended form (outward).
        /// </summary>
        /// <param name="sKCanvasView">The canvas that we are drawing on to.</param>
        /// <param name="repeat">If this animation should repeat or not.</param>
        public abstract void DrawPulse(SKCanvas sKCanvasView, bool repeat = true);

        #region Getters and Setters
        public float PulseAlpha
        {
            get
            {
                return _pulseAlpha;
            }
            set
            {
                _pulseAlpha = value;
            }
        }

        public float InitialPulseAlpha
        {
            get
            {
                return _initialPulseAlpha;
            }
            set
            {
                // Also resets the current alpha, so the subclass constructor's assignment sets the
                // starting PulseAlpha.
                PulseAlpha = value;
                _initialPulseAlpha = value;
            }
        }

        public float EndingPulseAlpha
        {
            get
            {
                return _endingPulseAlpha;
            }
            set
            {
                _endingPulseAlpha = value;
            }
        }

        public float NewCircleRadius
        {
            get
            {
                return _newCircleRadius;
            }
            set
            {
                _shortBreathingPulseRadius = value;
                _newCircleRadius = value;
            }
        }

        public float InitialCircleRadius
        {
            get
            {
                return _initialCircleRadius;
            }
            set
            {
                // Restarts the current radius at the initial one, bypassing the NewCircleRadius
                // setter.
                _newCircleRadius = value;
                _initialCircleRadius = value;
            }
        }

        public float EndingCircleRadius
        {
            get
            {
                return _endingCircleRadius;
            }
            set
            {
                _endingCircleRadius = value;
            }
        }

        public int Delay
        {
            get
            {
                return _delay;
            }
            set
            {
                _delay = value;
            }
        }

        public float IncrementRate
        {
            get
            {
                return _incrementRate;
            }
            set
            {
                _incrementRate = value;
                // Also sets the breathing step to a quarter of this step, so
                // BreathingIncrementRate must be assigned afterwards to override it. For radii 100
                // to 140 over 40 steps, the rate is 1 and the breathing step 0.25.
                // LargeOutwardPulseCircle then sets 40/80 = 0.5, which is stored as 0.125.
                _breathingIncrementRate = value / 4f;
            }
        }

        public float BreathingIncrementRate
        {
            get
            {
                return _breathingIncrementRate;
            }
            set
            {
                // The input is quartered here too, so assigning x stores x / 4.
                _breathingIncrementRate = value / 4f;
            }
        }

        public float FadeOutIncrementRate
        {
            get
            {
                return _fadeOutIncrementRate; 
            }
            set
            {
                _fadeOutIncrementRate = value;
            }
        }

        public SKPaint SKPaintPulseCircle
        {
            get
            {
                return _sKPaintPulseCircle;
            }
            set
            {
                _sKPaintPulseCircle = value;
            }
        }
        #endregion

        /// <summary>
        /// Creates the breathing pulse that should start on the progress wheel.
        /// </summary>
        /// <param name="sKCanvasView">The canvas that we are drawing on to.</param>
        public void DrawBreathingPulse(SKCanvas sKCanvasView)
        {
            // Created a smaller version of the circle to make it appear that it 
            // is breathing (getting smaller and larger).
            if (_breathingCurrentIncrements < _breathingTotalIncrements)
            {
                _shortBreathingPulseRadius -= _breathingIncrementRate;
                _breathingCurrentIncrements++;
            }
            else if (_breathingCurrentIncrements > _breathingTotalIncrements)
            {
                _shortBreathingPulseRadius += _breathingIncrementRate;
                _breathingCurrentIncrements--;
            }
            else
            {
                // Reached when the counter meets the bound: reset to 0 and negate the bound. With
                // 20, the radius shrinks for 20 calls, holds for one, grows for 20, then holds for
                // one.
                _breathingCurrentIncrements = 0;
                _breathingTotalIncrements *= -1;
            }

            // A new paint is built on every call and disposed by the using block after drawing.
            SKPaintPulseCircle = new SKPaint
            {
                Style = SKPaintStyle.Fill,
                IsAntialias = true,
                Color = ObroriaColor.RobotProgressWheelPulseColor.ToSKColor()
            };

            using (SKPaintPulseCircle)
            {
                sKCanvasView.DrawCircle(
                    0,                              // x position
                    0,                              // y position
                    _shortBreathingPulseRadius,     // radius
                    SKPaintPulseCircle);            // paint
            }
        }
    }
}
