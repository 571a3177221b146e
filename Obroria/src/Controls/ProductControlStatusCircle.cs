/*
 * Draws a status circle with SkiaSharp: a filled centre plus a border whose style depends on the
 * operation mode. Any mode change invalidates the surface, and OnPaintSurface then clears the
 * canvas, sizes the circle from the canvas height, moves the origin to the centre, and draws the
 * fill followed by the border. Docked and Standby draw a navy ring with a thin cyan ring inside
 * it; every other mode draws a single cyan ring.
 */
using System;
using System.Diagnostics;
using Obroria.Enums;
using Obroria.RobotCore;
using Obroria.RobotCore.Models;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace Obroria.Controls
{
    public class ProductControlStatusCircle : SKCanvasView
    {
        /// <summary>
        /// Defaults to Standby, so a newly created control draws the navy and cyan double ring.
        /// </summary>
        public static readonly BindableProperty CurrentOperationModeProperty =
            BindableProperty.Create(nameof(CurrentOperationMode), typeof(OperationStatusType), typeof(ProductControlStatusCircle), OperationStatusType.Standby,
                propertyChanged: (bindable, oldValue, newValue) => ((ProductControlStatusCircle)bindable).InvalidateSurface());

        public OperationStatusType CurrentOperationMode
        {
            get => (OperationStatusType)GetValue(CurrentOperationModeProperty);
            // Assignments through this setter and through bindings both call InvalidateSurface.
            set
            {
                SetValue(CurrentOperationModeProperty, value);
                InvalidateSurface();
            }
        }

        protected override void OnPaintSurface(SKPaintSurfaceEventArgs e)
        {
            SKImageInfo info = e.Info;
            SKSurface surface = e.Surface;
            SKCanvas sKCanvasView = surface.Canvas;

            sKCanvasView.Clear(Color.Transparent.ToSKColor());

            int sKCanvasWidth = info.Width;
            int sKCanvasHeight = info.Height;

            // Integer division floors before the float conversion. For example, height 201 gives
            // radius 50 and border 5, and the circle spans about half the height.
            float circleRadius = sKCanvasHeight / 4;
            float borderWidth = circleRadius * .1f;
            
            // Centres the origin so each helper can draw at (0,0). The halves use integer
            // division, so a 300x200 canvas gives (150,100).
            sKCanvasView.Translate(sKCanvasWidth / 2, sKCanvasHeight / 2);
            // The fill is drawn first so the border strokes paint over its edge.
            DrawMainCircle(sKCanvasView, circleRadius);
            DrawCircleBorder(sKCanvasView, circleRadius, borderWidth);
        }

        private void DrawMainCircle(SKCanvas sKCanvasView, float circleRadius)
        {
            using var paintStyle = new SKPaint
            {
                Style = SKPaintStyle.Fill,
                IsAntialias = true,
                Color = ObroriaColor.RobotProgressWheelColor.ToSKColor(),
            };

            sKCanvasView.DrawCircle(0, 0, circleRadius, paintStyle);
        }

        private void DrawCircleBorder(SKCanvas sKCanvasView, float circleRadius, float borderWidth)
        {
            // With radius 50 and border 5, the navy ring is 1 wide at radius 52 and the cyan ring
            // is 2 wide at radius 43. The other branch draws one cyan ring 2 wide at radius 46.
            if (CurrentOperationMode.Equals(OperationStatusType.Docked) ||
                CurrentOperationMode.Equals(OperationStatusType.Standby))
            {
                using var bassePaintStyle = new SKPaint
                {
                    Style = SKPaintStyle.Stroke,
                    IsAntialias = true,
                    Color = ObroriaColor.Navy.ToSKColor(),
                    StrokeWidth = borderWidth - 4,
                };

                sKCanvasView.DrawCircle(0, 0, circleRadius - borderWidth * 0.4f + 4, bassePaintStyle);

                using var progressPaintStyle = new SKPaint
                {
                    Style = SKPaintStyle.Stroke, 
                    IsAntialias = true, 
                    Color = ObroriaColor.Cyan.ToSKColor(), 
                    StrokeWidth = 2 
                };

                sKCanvasView.DrawCircle(0, 0, ((circleRadius - borderWidth)-2), progressPaintStyle);
            }
            else
            {
                using var paintStyle = new SKPaint
                {
                    Style = SKPaintStyle.Stroke,
                    IsAntialias = true,
                    Color = ObroriaColor.Cyan.ToSKColor(),
                    StrokeWidth = borderWidth*0.4f,
                };

                sKCanvasView.DrawCircle(0, 0, circleRadius - borderWidth * 0.4f-2, paintStyle);
            }
        }

        private Stopwatch _stopwatch = new Stopwatch();

        private void DrawProgressCircle(SKCanvas sKCanvasView, float sKCanvasHeight, float borderWidth, int cleaningSessionTime)
        {
            using var paintStyle = new SKPaint
            {
                Style = SKPaintStyle.Stroke,
                IsAntialias = true,
                Color = ObroriaColor.Cyan.ToSKColor(),
                StrokeWidth = borderWidth*0.4f,
            };

            // A square with side equal to the height minus the border, centred on the translated
            // origin, so the arc is centred on the canvas.
            var circleRect = new SKRect
            {
                Size = new SKSize(sKCanvasHeight - borderWidth, sKCanvasHeight - borderWidth),
                Location = new SKPoint(-(sKCanvasHeight - borderWidth) / 2,
                    -(sKCanvasHeight - borderWidth) / 2)
            };

            float startAngle = -90;
            float elapsedSeconds = (float)_stopwatch.Elapsed.TotalSeconds;
            // The sweep grows linearly with elapsed time from 12 o'clock (-90 degrees). For
            // example, 30 s of a 120 s session sweeps 90 degrees.
            float sweepAngle = elapsedSeconds / cleaningSessionTime * 360;
            var path = new SKPath();
            path.AddArc(circleRect, startAngle, sweepAngle);
            sKCanvasView.DrawPath(path, paintStyle);
        }
    }
}
