/*
 * Draws the fan mode list as bottom-aligned filled rectangles on a SkiaSharp canvas. UpdateData
 * stores the bar count and modes, resets the shift and requests a repaint; TranslateHorizontally
 * changes only the shift and repaints. Each paint pass works out the bar width from the surface
 * width and keeps it with that width, so ScreenWidth and WidgetWidth report the most recent paint
 * and are zero before the first one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obroria.RobotCore.Models;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace Obroria.Controls
{
    /// <summary>
    /// A strip of bars, one per fan mode, each as high as its power level (Auto draws as a full
    /// bar in the auto colour). gridSquares bars fit the view's width, at most MaxBarWidth each;
    /// the strip is shifted by TranslateHorizontally. OnFinishedDrawing is raised after each paint.
    /// </summary>
    public class FanspeedBarsWidget : SKCanvasView
    {
        public static readonly BindableProperty MaxBarWidthProperty = BindableProperty.Create(nameof(MaxBarWidth), typeof(int), typeof(FanspeedBarsWidget), 70);

        public event EventHandler OnFinishedDrawing;

        List<AirFanPowerLevel> _fanModes = new List<AirFanPowerLevel>();
        int _gridSquares = 1;
        float _offset;
        int _screenWidth;
        float _barWidth;

        public int MaxBarWidth
        {
            get => (int)GetValue(MaxBarWidthProperty);
            set => SetValue(MaxBarWidthProperty, value);
        }

        public void UpdateData(int gridSquares, List<AirFanPowerLevel> fanModes)
        {
            _gridSquares = Math.Max(1, gridSquares);
            _fanModes = fanModes ?? new List<AirFanPowerLevel>();
            _offset = 0;
            InvalidateSurface();
        }

        public void TranslateHorizontally(double position)
        {
            _offset = (float)position;
            InvalidateSurface();
        }

        public int ScreenWidth() => _screenWidth;

        public float WidgetWidth() => _barWidth * _fanModes.Count;

        protected override void OnPaintSurface(SKPaintSurfaceEventArgs e)
        {
            var canvas = e.Surface.Canvas;
            canvas.Clear(Color.Transparent.ToSKColor());
            _screenWidth = e.Info.Width;
            // Bar width in surface pixels, capped by MaxBarWidth: a 300-pixel surface with 5 grid
            // squares gives min(70, 60) = 60, while 2 squares gives min(70, 150) = 70.
            _barWidth = Math.Min(MaxBarWidth, (float)e.Info.Width / _gridSquares);

            // The largest numeric value of AirFanPowerLevel is full height, and every other mode's
            // height is its numeric value over that maximum.
            var maxLevel = (float)Enum.GetValues(typeof(AirFanPowerLevel)).Cast<int>().Max();
            using (var barPaint = new SKPaint { Style = SKPaintStyle.Fill, IsAntialias = true, Color = ObroriaColor.FanControlBlue.ToSKColor() })
            using (var autoPaint = new SKPaint { Style = SKPaintStyle.Fill, IsAntialias = true, Color = ObroriaColor.FanControlAutoBlue.ToSKColor() })
            {
                for (var i = 0; i < _fanModes.Count; i++)
                {
                    var level = _fanModes[i] == AirFanPowerLevel.Auto ? maxLevel : (int)_fanModes[i];
                    var height = e.Info.Height * level / maxLevel;
                    // Each bar is inset one pixel on both sides, leaving a two-pixel gap between
                    // neighbours. Its top is measured down from the surface height because Skia's
                    // y axis grows downward.
                    var left = _offset + i * _barWidth;
                    canvas.DrawRect(new SKRect(left + 1, e.Info.Height - height, left + _barWidth - 1, e.Info.Height), _fanModes[i] == AirFanPowerLevel.Auto ? autoPaint : barPaint);
                }
            }
            // Raised at the end of the paint pass, when the cached widths are up to date.
            OnFinishedDrawing?.Invoke(this, EventArgs.Empty);
        }
    }
}
