/*
 * Draws animated pulses on a SkiaSharp canvas. Setting Animate to true starts a repeating timer,
 * and each tick invalidates the surface, which triggers OnPaintSurface. The paint method builds
 * its pulse circles once from the canvas height. On every frame it then chooses, from
 * CurrentOperationMode, whether each circle draws its breathing or its outward pulse.
 */
using System.Collections.Generic;
using Obroria.Models;
using Obroria.RobotCore.Models;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace Obroria.Controls
{
    /// <summary>
    /// The pulses around the status circle: while Animate is on, a frame is drawn about every 16 ms.
    /// Docked and standby robots breathe; any other mode sends pulses outward (small ones when Size is
    /// SMALL).
    /// </summary>
    public class CirclePulses : SKCanvasView
    {
        public enum PulseSize
        {
            LARGE,
            SMALL
        }

        /// <summary>
        /// The default, Standby, counts as breathing in OnPaintSurface.
        /// </summary>
        public static readonly BindableProperty CurrentOperationModeProperty = BindableProperty.Create(nameof(CurrentOperationMode), typeof(OperationStatusType), typeof(CirclePulses), OperationStatusType.Standby);
        /// <summary>
        /// Dropping the list makes the next paint rebuild the circles for the new size.
        /// </summary>
        public static readonly BindableProperty SizeProperty = BindableProperty.Create(nameof(Size), typeof(PulseSize), typeof(CirclePulses), PulseSize.LARGE,
            propertyChanged: (b, o, n) => ((CirclePulses)b)._pulses = null);
        /// <summary>
        /// Turning Animate off does not stop the timer directly. The timer's next tick sees false
        /// and ends itself.
        /// </summary>
        public static readonly BindableProperty AnimateProperty = BindableProperty.Create(nameof(Animate), typeof(bool), typeof(CirclePulses), false,
            propertyChanged: (b, o, n) => ((CirclePulses)b).StartAnimation());

        /// <summary>
        /// Built lazily on first paint, because the radius depends on the canvas height.
        /// </summary>
        List<PulseCircle> _pulses;
        /// <summary>
        /// Ensures only one timer runs. If Animate goes true, false, then true again before a tick,
        /// this is still true, so no second timer starts and the running tick keeps going.
        /// </summary>
        bool _timerRunning;

        public OperationStatusType CurrentOperationMode
        {
            get => (OperationStatusType)GetValue(CurrentOperationModeProperty);
            set => SetValue(CurrentOperationModeProperty, value);
        }

        public PulseSize Size
        {
            get => (PulseSize)GetValue(SizeProperty);
            set => SetValue(SizeProperty, value);
        }

        public bool Animate
        {
            get => (bool)GetValue(AnimateProperty);
            set => SetValue(AnimateProperty, value);
        }

        void StartAnimation()
        {
            if (!Animate || _timerRunning)
                return;
            _timerRunning = true;
            // Device.StartTimer repeats while the callback returns true. 16 ms gives roughly 60
            // frames a second.
            Device.StartTimer(System.TimeSpan.FromMilliseconds(16), () =>
            {
                InvalidateSurface();
                _timerRunning = Animate;
                return Animate;
            });
        }

        protected override void OnPaintSurface(SKPaintSurfaceEventArgs e)
        {
            var canvas = e.Surface.Canvas;
            // Clearing comes first, so the last frame painted after Animate goes false erases the
            // pulses.
            canvas.Clear(Color.Transparent.ToSKColor());
            if (!Animate)
                return;

            // This is integer division. For example, a height of 401 gives a radius of 100, and
            // the pulses then grow to 140.
            float radius = e.Info.Height / 4;
            if (_pulses == null)
            {
                // SMALL uses one circle. LARGE uses two circles that differ only in their third
                // argument, 0 and 20.
                _pulses = Size == PulseSize.SMALL
                    ? new List<PulseCircle> { new SmallOutwardPulseCircle(radius, radius * 1.4f) }
                    : new List<PulseCircle> { new LargeOutwardPulseCircle(radius, radius * 1.4f, 0), new LargeOutwardPulseCircle(radius, radius * 1.4f, 20) };
            }

            // Moves the origin to the centre of the canvas, so the circles are drawn around it.
            canvas.Translate(e.Info.Width / 2, e.Info.Height / 2);
            // Checked on every frame, so a mode change shows on the next frame without rebuilding
            // the circles.
            var breathing = CurrentOperationMode == OperationStatusType.Docked || CurrentOperationMode == OperationStatusType.Standby;
            foreach (var pulse in _pulses)
            {
                if (breathing)
                    pulse.DrawBreathingPulse(canvas);
                else
                    pulse.DrawPulse(canvas);
            }
        }
    }
}
