/*
 * Draws a circular gauge on a SkiaSharp surface: a static dark ring with translucent half-ring
 * shading, plus a gradient arc whose sweep is Percentage (0 to 1) of a full turn, starting at the
 * top. While Animating is true, a 50 ms timer moves CurrentAnimationPercent toward Percentage by
 * 0.04 per tick and asks for a repaint on the main thread, and drawing uses that animated value.
 * Changing Percentage or Animate sets Animating, and the Animating setter starts or stops the
 * timer. The setter forces Animating to false whenever Animate is off.
 */
using System;
using System.Timers;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace Obroria.Controls
{
    public class MaintenanceWheel : SKCanvasView
    {
        private const int TRACK_WIDTH = 8;
        private const int BAR_WIDTH = 4;
        /// <summary>
        /// The timer is created stopped, so no ticks occur until the Animating setter enables it.
        /// </summary>
        private readonly Timer _timer = new Timer(ANIMATE_RATE) { Enabled = false };
        private const int ANIMATE_RATE = 50;
        private const float WHEEL_INCREMENT_RATE = 0.04f;
        /// <summary>
        /// Starts at 0, so the first animated change grows the arc from empty.
        /// </summary>
        private float CurrentAnimationPercent;
        /// <summary>
        /// Starts an animation only when Animate is on and none is running. A run already in
        /// progress simply heads for the new target on its next tick.
        /// </summary>
        private static void PercentageChanged(BindableObject bindable, object oldValue, object newValue)
        {
            MaintenanceWheel maintenanceWheel = bindable as MaintenanceWheel;
            if (maintenanceWheel.Animate && !maintenanceWheel.Animating)
            {
                maintenanceWheel.Animating = true;
            }
        }

        /// <summary>
        /// Sets Animating to true on any change. When Animate has just been turned off, the setter
        /// turns this into false, which stops the timer.
        /// </summary>
        private static void AnimateChanged(BindableObject bindable, object oldValue, object newValue)
        {
            MaintenanceWheel maintenanceWheel = bindable as MaintenanceWheel;
            maintenanceWheel.Animating = true;
        }

        public static readonly BindableProperty PercentageProperty =
          BindableProperty.Create(nameof(Percentage), typeof(float), typeof(MaintenanceWheel), default(float), BindingMode.TwoWay, null, PercentageChanged);
        public float Percentage
        {
            get => (float)GetValue(PercentageProperty);
            // Values assigned through this property are clamped to 0..1. A binding writes through
            // SetValue directly and does not pass through this clamp.
            set => SetValue(PercentageProperty, NormalizePercentage(value));
        }

        public static readonly BindableProperty AnimateProperty =
          BindableProperty.Create(nameof(Animating), typeof(bool), typeof(MaintenanceWheel), default(bool), BindingMode.TwoWay, null, AnimateChanged);
        public bool Animate
        {
            get => (bool)GetValue(AnimateProperty);
            set => SetValue(AnimateProperty, value);
        }

        private bool _animating;
        /// <summary>
        /// Not bindable. It is the run state of the timer, and drawing and ticking read it.
        /// </summary>
        public bool Animating {
            get => _animating;
            set
            {
                if (!Animate)
                {
                    value = false;
                }
                _animating = value;

                // The handler is attached only when a stopped timer is started and detached when
                // it is stopped, so OnTimedEvent stays subscribed once while the timer runs.
                if (value && !_timer.Enabled)
                {
                    _timer.Elapsed += OnTimedEvent;
                    _timer.Enabled = true;
                }
                else if (!value && _timer.Enabled)
                {
                    _timer.Enabled = false;
                    _timer.Elapsed -= OnTimedEvent;
                }
            }
        }

        /// <summary>
        /// Draws in surface pixels. Clearing to transparent lets whatever is behind the view show
        /// through. The track is drawn before the bar so the bar sits on top.
        /// </summary>
        protected override void OnPaintSurface(SKPaintSurfaceEventArgs e)
        {
            SKCanvas canvas = e.Surface.Canvas;
            SKRect bounds = new SKRect(0, 0, e.Info.Width, e.Info.Height);

            canvas.Clear(Xamarin.Forms.Color.Transparent.ToSKColor());

            DrawTrack(canvas, bounds);
            DrawBar(canvas, bounds);
        }

        private void DrawTrack(SKCanvas canvas, SKRect bounds)
        {
            var centerX = bounds.Width / 2;
            var centerY = bounds.Height / 2;

            // Sizes scale with the height. For a height of 200, trackWidth is 16, the stroked ring
            // is centred on radius 84 (covering 76 to 92), and the filled inner disc has radius
            // 76.
            var trackWidth = TRACK_WIDTH * (0.01f * bounds.Height);
            var navyOuterRadius = bounds.Height / 2f - (int)trackWidth;
            var innerTrackRadius = bounds.Height / 2f - (int)trackWidth * 1.5f;

            var horizonLineHeightPercentage = 0.02f;
            var halfLineHeight = trackWidth * 2;

            // For a height of 200 this gives 32 − 4 = 28, which lifts the bottom edge of the inner
            // shading arc's rectangle to 172.
            var horizonLineHeight = halfLineHeight - (horizonLineHeightPercentage * bounds.Height);

            SKRect innerHalfTrackCircleBounds = new SKRect(
                trackWidth * 2,
                trackWidth * 2,
                bounds.Width - (trackWidth * 2),
                bounds.Height - horizonLineHeight);

            SKRect outerHalfTrackCircleBounds = new SKRect(
                0,
                horizonLineHeightPercentage * bounds.Height,
                bounds.Width,
                bounds.Height);

            SKRect clippingCircleBounds = new SKRect(
                trackWidth / 2,
                trackWidth / 2,
                bounds.Width - (trackWidth / 2),
                bounds.Height - (trackWidth / 2));

            using (var navySemiCircleTrack = GetColorPaint(ObroriaColor.Navy.ToSKColor(), trackWidth))
            {
                canvas.DrawCircle(centerX, centerY, navyOuterRadius, navySemiCircleTrack);
            }

            // The sweep from 0 to 180 degrees runs clockwise from the 3 o'clock position through
            // the bottom. It is drawn before the filled inner circle, so that fill covers the part
            // of the stroke inside its radius.
            DrawArc(canvas, innerHalfTrackCircleBounds, 0, 180, GetColorPaint(ObroriaColor.TranslucentBlack.ToSKColor(), trackWidth));

            using (SKPaint navyInnerCircleTrack = new SKPaint())
            {
                navyInnerCircleTrack.Style = SKPaintStyle.Fill;
                navyInnerCircleTrack.Color = ObroriaColor.RobotProgressWheelColor.ToSKColor();
                navyInnerCircleTrack.IsAntialias = true;
                canvas.DrawCircle(centerX, centerY, innerTrackRadius, navyInnerCircleTrack);
            }

            // Since this circle is only half needed, a clipping circle is used to only allow its bottom half to be visible
            canvas.Save();

            // As a clip, the open arc is filled and so closed by its chord, giving a half-ellipse
            // region. It is intersected with the current clip, and Save and Restore limit it to
            // the next arc only.
            using (SKPath clipping = new SKPath())
            {
                clipping.AddArc(clippingCircleBounds, 0f, -180f);
                canvas.ClipPath(clipping, operation: SKClipOperation.Intersect, false);
            }
            DrawArc(
                canvas,
                outerHalfTrackCircleBounds,
                0,
                -180,
                GetColorPaint(ObroriaColor.TranslucentBlack.ToSKColor(), trackWidth));

            canvas.Restore();
        }

        /// <summary>
        /// Returns a new stroke paint each time. The caller owns it, and DrawArc disposes it after
        /// use.
        /// </summary>
        private SKPaint GetColorPaint(SKColor color, float width)
        {
            return new SKPaint()
            {
                Style = SKPaintStyle.Stroke,
                Color = color,
                StrokeWidth = width,
                IsAntialias = true
            };
        }

        /// <summary>
        /// Picks the gradient by the target Percentage, not the animated value: cyan to pale sky
        /// blue at 0.5 and above, orange to cyan above 0.15, and red to orange at 0.15 or below.
        /// </summary>
        private SKColor[] GetPercentageColors()
        {
            SKColor[] colors;
            if (Percentage >= 0.5f)
            {
                colors = new SKColor[] {
                        ObroriaColor.Cyan.ToSKColor(),
                        ObroriaColor.PaleSkyBlue.ToSKColor()
                    };
            }
            else if (Percentage > 0.15f)
            {
                colors = new SKColor[] {
                        ObroriaColor.AlertOrange.ToSKColor(),
                        ObroriaColor.Cyan.ToSKColor()
                    };
            }
            else
            {
                colors = new SKColor[] {
                        ObroriaColor.Red.ToSKColor(),
                        ObroriaColor.AlertOrange.ToSKColor()
                    };
            }
            return colors;
        }

        private void DrawBar(SKCanvas canvas, SKRect bounds)
        {
            SKColor[] percentageColors = GetPercentageColors();

            float midx = (float)Math.Round(bounds.Width / 2.0, 2);
            float midy = (float)Math.Round(bounds.Height / 2.0, 2);

            // The stops at 0 and at the fraction make the two colours span exactly the drawn part
            // of the turn. At 0.25, the second colour is reached at a quarter turn, where the arc
            // ends.
            var barGradient = SKShader.CreateSweepGradient(
                new SKPoint(midx, midy),
                percentageColors,
                new float[] { 0, (float)Math.Round(Animating ? CurrentAnimationPercent : Percentage, 2) });

            SKPaint paint = new SKPaint
            {
                Style = SKPaintStyle.Stroke,
                Shader = barGradient,
                StrokeWidth = BAR_WIDTH * (0.01f * bounds.Height),
                IsAntialias = true
            };

            var barWidth = TRACK_WIDTH * (0.01f * bounds.Height);

            SKRect barCircleBounds = new SKRect(
                barWidth,
                barWidth,
                bounds.Width - barWidth,
                bounds.Height - barWidth);

            var arcStartAngle = 0;
            // For example, 0.25 gives a 90-degree sweep, and 1 gives a full circle.
            var arcSweepAngle = (float)Math.Round(360 * (Animating ? CurrentAnimationPercent : Percentage), 2);

            canvas.Save();
            // sweep gradient shader starts at the 0 degree angle so this is needed to get it to start at the top
            canvas.RotateDegrees(-90, midx, midy);

            // Flip horizontally since we're working with degrees
            canvas.Scale(1, -1, 0, bounds.Height / 2f);

            DrawArc(canvas, barCircleBounds, arcStartAngle, arcSweepAngle, paint);
            canvas.Restore();
        }

        /// <summary>
        /// Disposes the paint it is given, so every caller must pass a paint that is not used
        /// again.
        /// </summary>
        private void DrawArc(SKCanvas canvas, SKRect bounds, float startAngle, float sweepAngle, SKPaint paint)
        {

            using (SKPath outerHalfTrackCirclePath = new SKPath())
            {
                outerHalfTrackCirclePath.AddArc(bounds, startAngle, sweepAngle);

                using (paint)
                {
                    canvas.DrawPath(outerHalfTrackCirclePath, paint);
                }
            }
        }


        /// <summary>
        /// System.Timers.Timer raises Elapsed on a worker thread, so the value is updated there and
        /// only the repaint request is sent to the main thread.
        /// </summary>
        private void OnTimedEvent(object sender, ElapsedEventArgs e)
        {
            UpdateAnimation();
            Device.BeginInvokeOnMainThread(InvalidateSurface);
        }

        /// <summary>
        /// Each tick moves 0.04, rounded to hundredths. For example, moving from 0.30 toward 0.55
        /// passes 0.34 … 0.54. The next difference, 0.01, is under the step, so the value snaps to
        /// 0.55 and Animating goes false, which stops the timer.
        /// </summary>
        private void UpdateAnimation()
        {
            if (Math.Abs(CurrentAnimationPercent - Percentage) < WHEEL_INCREMENT_RATE)
            {
                CurrentAnimationPercent = Percentage;
                Animating = false;
            }
            else if (CurrentAnimationPercent < Percentage)
            {
                CurrentAnimationPercent = (float)Math.Round(CurrentAnimationPercent + WHEEL_INCREMENT_RATE, 2);
            }
            else if (CurrentAnimationPercent > Percentage)
            {
                CurrentAnimationPercent = (float)Math.Round(CurrentAnimationPercent - WHEEL_INCREMENT_RATE, 2);
            }
        }

        /// <summary>
        /// Clamps to the range 0..1. NaN fails both comparisons and is returned unchanged.
        /// </summary>
        public static float NormalizePercentage(float percentage)
        {
            if (percentage > 1) return 1;
            if (percentage < 0) return 0;
            return percentage;
        }

    }
}
