using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Obroria.Ui.Mapping
{
    /// <summary>
    /// A virtual wall: a line between two points the robot does not cross. RobotPoint1 and
    /// RobotPoint2 are its ends in the robot's own coordinates.
    /// </summary>
    public class MapWallNode : MapNode
    {
        private const int WALL_STROKE = 3;
        private const int WALL_END_HIT_RADIUS = 20;

        public SKPoint Point1;
        public SKPoint Point2;
        public SKPoint RobotPoint1;
        public SKPoint RobotPoint2;

        /// <summary>
        /// 1 or 2 while that end is dragged, null while the whole wall is.
        /// </summary>
        public int? DraggingPoint;

        public MapWallNode(uint id, bool temporary, SKPoint point1, SKPoint point2, SKPoint robotPoint1, SKPoint robotPoint2)
        {
            Id = id;
            Temporary = temporary;
            Point1 = point1;
            Point2 = point2;
            RobotPoint1 = robotPoint1;
            RobotPoint2 = robotPoint2;
        }

        public override bool HitTest(float x, float y, bool hitWithinBounds = false)
        {
            var point = new SKPoint(x, y);
            var radius = (float)(WALL_END_HIT_RADIUS * DeviceDisplay.MainDisplayInfo.Density);
            var length = CalculateDistance(Point1, Point2);
            // Near the line when the detour through the point is barely longer than the wall.
            var onLine = CalculateDistance(Point1, point) + CalculateDistance(point, Point2) - length < radius / 2;
            return onLine || (!hitWithinBounds && (CalculateDistance(Point1, point) < radius || CalculateDistance(Point2, point) < radius));
        }

        public override void SetDraggingPoint(SKPoint point)
        {
            var radius = (float)(WALL_END_HIT_RADIUS * DeviceDisplay.MainDisplayInfo.Density);
            DraggingPoint = CalculateDistance(Point1, point) < radius ? 1 : CalculateDistance(Point2, point) < radius ? 2 : (int?)null;
        }

        /// <summary>
        /// Moves the dragged end, or the whole wall when no end is dragged.
        /// </summary>
        public void Move(SKPoint offset)
        {
            if (DraggingPoint != 2)
                Point1 += offset;
            if (DraggingPoint != 1)
                Point2 += offset;
        }

        public override void Draw(SKCanvas canvas, bool isSelected)
        {
            using (var paint = new SKPaint
            {
                IsAntialias = true,
                Style = SKPaintStyle.Stroke,
                StrokeCap = SKStrokeCap.Round,
                StrokeWidth = (float)(WALL_STROKE * DeviceDisplay.MainDisplayInfo.Density),
                Color = (isSelected ? ObroriaColor.DarkSkyBlue : ObroriaColor.Red).ToSKColor()
            })
            {
                canvas.DrawLine(Point1, Point2, paint);
            }
        }
    }
}
