/*
 * Represents one polygonal zone on a map, with its outline in canvas coordinates and an icon for
 * its type, and draws it plus its selection handles. The constructor builds a closed SKPath from
 * the given vertices. Draw paints the fill and then either the border or, when selected, the
 * outline, corner dots, corner triangles, a rotation bar and icons. HitTest, RotateTest and
 * SetDraggingPoint answer touch queries against the same Path, and SetDraggingPoint feeds
 * PressedPoint and IsScaling. RotateTest reads RotationPoint, which only Draw sets, so it relies
 * on a prior Draw of the node while selected.
 */
using System;
using System.Linq;
using System.Reflection;
using Obroria.Utils;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Obroria.Ui.Mapping
{
    public class MapZoneNode : MapNode
    {
        /// <summary>
        /// Closed polygon whose Points are indexed by PressedPointIndex and
        /// ZoneTopEdgePointIndexes; its convexity is declared, not computed.
        /// </summary>
        public SKPath Path;
        public SKPoint[] _robotCoordinateVerticies;
        public MapZoneType ZoneType;

        private const float ZONE_STROKE = 1f;
        private const float ZONE_SELECTED_STROKE = 3f;
        private const float ZONE_CORNER_TRIANGLE_INSET = 2;

        private const double ZONE_CORNER_PERCENTAGE = 0.2;
        private const int ZONE_CORNER_HIT_RADIUS = 20;
        private const int ZONE_CORNER_DRAW_RADIUS = 7;
        private const int ZONE_ROTATION_BAR_STROKE = 2;
        private const int ZONE_ROTATION_POINT_DISTANCE = 22;

        private const int ZONE_MODE_IMAGE_SIZE = 18;
        private const int ZONE_SELECTED_IMAGE_SIZE = 20;
        private const int ZONE_ROTATION_IMAGE_SIZE = 22;

        /// <summary>
        /// Indexes into Path.Points of the two vertices whose midpoint anchors the rotation bar;
        /// left at its default (0, 0), both name vertex 0.
        /// </summary>
        public (int, int) ZoneTopEdgePointIndexes;
        private SKImage _zoneIcon;
        private SKImage _selectedZoneIcon;
        private SKImage _rotationIcon;
        /// <summary>
        /// The fill paints differ only in alpha, so IsTransparent dims a zone without changing its
        /// hue.
        /// </summary>
        private readonly SKPaint KeepInZonePaint = new SKPaint() { IsAntialias = true, Style = SKPaintStyle.Fill, Color = ObroriaColor.PaleSkyBlue50Alpha.ToSKColor() };
        private readonly SKPaint TransparentKeepInZonePaint = new SKPaint() { IsAntialias = true, Style = SKPaintStyle.Fill, Color = ObroriaColor.PaleSkyBlue10Alpha.ToSKColor() };

        /// <summary>
        /// Stroke widths are multiplied by the display density read once, when the node is built.
        /// </summary>
        private readonly SKPaint KeepInZoneBorderPaint = new SKPaint() { StrokeWidth = (float)(ZONE_STROKE * DeviceDisplay.MainDisplayInfo.Density), IsAntialias = true, Style = SKPaintStyle.Stroke, Color = ObroriaColor.PaleSkyBlue.ToSKColor() };
        private readonly SKPaint TransparentKeepInZoneBorderPaint = new SKPaint() { StrokeWidth = (float)(ZONE_STROKE * DeviceDisplay.MainDisplayInfo.Density), IsAntialias = true, Style = SKPaintStyle.Stroke, Color = ObroriaColor.PaleSkyBlue30Alpha.ToSKColor() };

        private readonly SKPaint KeepOutZonePaint = new SKPaint() { IsAntialias = true, Style = SKPaintStyle.Fill, Color = ObroriaColor.KeepOutZoneRed50Alpha.ToSKColor() };
        private readonly SKPaint TransparentKeepOutZonePaint = new SKPaint() { IsAntialias = true, Style = SKPaintStyle.Fill, Color = ObroriaColor.KeepOutZoneRed10Alpha.ToSKColor() };

        private readonly SKPaint KeepOutZoneBorderPaint = new SKPaint() { StrokeWidth = (float)(ZONE_STROKE * DeviceDisplay.MainDisplayInfo.Density), IsAntialias = true, Style = SKPaintStyle.Stroke, Color = ObroriaColor.Red.ToSKColor() };
        private readonly SKPaint TransparentKeepOutZoneBorderPaint = new SKPaint() { StrokeWidth = (float)(ZONE_STROKE * DeviceDisplay.MainDisplayInfo.Density), IsAntialias = true, Style = SKPaintStyle.Stroke, Color = ObroriaColor.KeepOutZoneRed30Alpha.ToSKColor() };
        private readonly SKPaint SelectedKeepOutZonePaint = new SKPaint() { StrokeWidth = (float)(ZONE_SELECTED_STROKE * DeviceDisplay.MainDisplayInfo.Density), IsAntialias = true, Style = SKPaintStyle.Stroke, Color = ObroriaColor.DarkSkyBlue.ToSKColor() };
        private readonly SKPaint SelectedZoneCornerPaint = new SKPaint() { StrokeWidth = (float) (ZONE_STROKE * DeviceDisplay.MainDisplayInfo.Density), IsAntialias = true, Style = SKPaintStyle.Fill, Color = Color.White.ToSKColor() };
        private readonly SKPaint SelectedZoneRotationBarPaint = new SKPaint() { StrokeWidth = (float)(ZONE_ROTATION_BAR_STROKE * DeviceDisplay.MainDisplayInfo.Density), IsAntialias = true, Style = SKPaintStyle.Fill, Color = ObroriaColor.MapTranslucentWhite.ToSKColor() };

        public bool IsSelected = false;
        public bool IsTransparent;
        public bool CleanAreaModeEnabled;
        /// <summary>
        /// Set by SetDraggingPoint to the pressed vertex's index, or null when the touch is near no
        /// vertex.
        /// </summary>
        public int? PressedPointIndex;

        public float RotationDegree;
        /// <summary>
        /// Recomputed by Draw only while the node is selected and the rotation handle is shown;
        /// otherwise it keeps its last value.
        /// </summary>
        public SKPoint RotationPoint;

        /// <summary>
        /// Reads the live Path, so it follows the vertex if the path is edited after the press.
        /// </summary>
        public SKPoint? PressedPoint => PressedPointIndex.HasValue ? Path[PressedPointIndex.Value] : (SKPoint?)null;
        public bool IsScaling => PressedPointIndex.HasValue;

        public MapZoneNode(uint id, MapZoneType zoneType, bool temporary,
            SKBitmap zoneIconBitmap, SKPoint[] robotCoordinateVerticies = null, params SKPoint[] vertices)
        {
            Id = id;
            ZoneType = zoneType;
            Temporary = temporary;

            // The zone icon is made at size 18 from the bitmap the caller passes; the rotation and
            // selected icons load lazily in Draw.
            _zoneIcon = SKImageUtils.getSKImageFromBitMap(zoneIconBitmap,ZONE_MODE_IMAGE_SIZE , SKFilterQuality.High);
            Path = new SKPath();
            Path.Convexity = SKPathConvexity.Convex;
            // The first vertex starts the figure and each later one adds an edge; with no vertices
            // the path stays empty.
            for (var i = 0; i < vertices.Length; i++)
            {
                var vertex = vertices[i];
                if (i == 0)
                    Path.MoveTo(vertex);
                else
                    Path.LineTo(vertex);
            }

            Path.Close();
            _robotCoordinateVerticies = robotCoordinateVerticies;
        }

        public override bool HitTest(float x, float y, bool hitWithinBounds = false)
        {
            // With hitWithinBounds only the interior counts, and corner handles are ignored.
            if (hitWithinBounds) return Path.Contains(x, y);
            var cornerRadius = ZONE_CORNER_HIT_RADIUS * DeviceDisplay.MainDisplayInfo.Density;
            // The corner test is a square box, not a circle: at density 2 a touch within 40 units
            // on both axes of any vertex hits.
            var hittingCorner = Path.Points
                .Where(point => Math.Abs(point.X - x) < cornerRadius && Math.Abs(point.Y - y) < cornerRadius)
                .FirstOrDefault();
            // When no vertex matches, FirstOrDefault yields the default point (0, 0), which
            // IsEmpty reports as empty.
            return Path.Contains(x, y) || !hittingCorner.IsEmpty;
        }

        public bool RotateTest(float x,float y)
        {
            // The rotation handle shares the corner hit radius but uses straight-line distance to
            // RotationPoint.
            var rotationPointDistance = ZONE_CORNER_HIT_RADIUS * DeviceDisplay.MainDisplayInfo.Density;
            return CalculateDistance(RotationPoint, new SKPoint(x,y))  < rotationPointDistance;

        }
        public override void SetDraggingPoint(SKPoint point)
        {
            SKPoint[] points = Path.Points;
            (int index, float distance)? index = null;
            for (var i = 0; i < points.Length; i++)
            {
                var distance = (points[i] - point).Length;
                var neighboringPoints = Path.Points.Where(t => t != points[i])
                    .OrderBy(t => CalculateDistance(points[i], t));
                // A vertex is grabbed only within 20% of its distance to the nearest other vertex;
                // with a neighbour 100 units away the touch must be under 20 units off. Among
                // qualifying vertices the closest wins. If every other vertex coincides with this
                // one, the list is empty and First throws.
                if (distance < CalculateDistance(points[i], neighboringPoints.First()) * ZONE_CORNER_PERCENTAGE)
                    if (index == null || index.Value.distance > distance)
                        index = (i, distance);
            }

            if (index.HasValue)
                PressedPointIndex = index.Value.index;
            else PressedPointIndex = null;
        }

        public override void Draw(SKCanvas canvas, bool isSelected)
        {
            // The fill is drawn before any outline or handles so they appear on top of it.
            canvas.DrawPath(Path, IsKeepIn()
                ? IsTransparent ? TransparentKeepInZonePaint : KeepInZonePaint
                : IsTransparent
                    ? TransparentKeepOutZonePaint
                    : KeepOutZonePaint);
            // The caller's selection flag is stored here, so IsSelected reflects the latest Draw
            // call.
            IsSelected = isSelected;
            if (IsSelected)
            {
                var centerPoint = CalculateCenterPoint();
                // The selected outline uses the same dark blue paint for keep-in and keep-out
                // zones.
                canvas.DrawPath(Path, SelectedKeepOutZonePaint);
                // Handles are hidden only for a non-temporary zone while clean-area mode is on.
                if (!CleanAreaModeEnabled || Temporary)
                {
                    var rotatePath = new SKPath();
                    var p1 = Path.Points[ZoneTopEdgePointIndexes.Item1];
                    var p2 = Path.Points[ZoneTopEdgePointIndexes.Item2];
                    var centerOfTopEdge = new SKPoint((p1.X + p2.X) / 2, (p1.Y + p2.Y) / 2);
                    // The handle lies on the line from the centre through the top-edge midpoint,
                    // 22 × density beyond it: centre (0,0), midpoint (0,-50), distance 22 gives
                    // (0,-72).
                    RotationPoint = CalculatePointInOppositeDirection(centerOfTopEdge, centerPoint,
                        ZONE_ROTATION_POINT_DISTANCE * DeviceDisplay.MainDisplayInfo.Density);
                    rotatePath.MoveTo(centerOfTopEdge);
                    rotatePath.LineTo(RotationPoint);
                    rotatePath.Close();
                    canvas.DrawPath(rotatePath, SelectedZoneRotationBarPaint);
                    // The rotation icon is decoded once and cached for later frames.
                    if (_rotationIcon == null)
                    {
                        var assembly = GetType().GetTypeInfo().Assembly;
                        var rotationIconBitmap = SKImageUtils.getSKBitmapFromEmbeddedResource("Obroria.Resources.Images.rotate_zone.png",assembly);
                        _rotationIcon = SKImageUtils.getSKImageFromBitMap(rotationIconBitmap, ZONE_ROTATION_IMAGE_SIZE, SKFilterQuality.High);

                    }

                    DrawIconOnCanvas(canvas,_rotationIcon,RotationPoint,RotationDegree);

                    for (var i = 0; i < Path.PointCount; i++)
                    {
                        var corner = Path.Points[i];
                        var trianglePath = new SKPath();

                        // The two nearest other vertices give the directions of the corner
                        // triangle's sides.
                        var otherPoints = Path.Points
                            .Where(t => t != corner)
                            .OrderBy(t => CalculateDistance(corner, t)).ToList();

                        // A distance of -1 moves the corner one unit away from the centre, so the
                        // triangle tip sits just outside the zone.
                        var enlargedCorner = CalculatePointInDirection(corner, centerPoint, -1);
                        var positiveTrianglePoint = CalculatePointInDirection(otherPoints[0],centerPoint,ZONE_CORNER_TRIANGLE_INSET);
                        var negativeTrianglePoint = CalculatePointInDirection(otherPoints[1], centerPoint, ZONE_CORNER_TRIANGLE_INSET);
                        // Neighbours are first pulled 2 units toward the centre, then the
                        // triangle's base points are taken 2 units from the enlarged corner toward
                        // them, giving a small triangle at each corner.
                        var trianglePoint1 = CalculatePointInDirection(enlargedCorner, positiveTrianglePoint,
                            ZONE_CORNER_TRIANGLE_INSET);
                        var trianglePoint2 = CalculatePointInDirection(enlargedCorner, negativeTrianglePoint,
                            ZONE_CORNER_TRIANGLE_INSET);
                        trianglePath.MoveTo(enlargedCorner);
                        trianglePath.LineTo(trianglePoint1);
                        trianglePath.LineTo(trianglePoint2);
                        trianglePath.Close();
                        var cornerDot =
                            ZONE_CORNER_DRAW_RADIUS * DeviceDisplay.MainDisplayInfo.Density;
                        canvas.DrawCircle(corner.X, corner.Y, (float)cornerDot, SelectedZoneCornerPaint);
                        canvas.DrawPath(trianglePath, SelectedKeepOutZonePaint);
                        // This draws the same zone icon at the centre once per corner on every
                        // pass of the loop.
                        DrawIconOnCanvas(canvas, _zoneIcon, centerPoint,RotationDegree);
                    }
                }

                // In temporary or clean-area mode the selected icon is drawn last, over the zone
                // icon.
                if (Temporary || CleanAreaModeEnabled)
                {
                    if (_selectedZoneIcon == null)
                    {
                        var assembly = GetType().GetTypeInfo().Assembly;
                        var selectedZoneIconBitmap = SKImageUtils.getSKBitmapFromEmbeddedResource("Obroria.Resources.Images.selected_zone.png", assembly);
                        _selectedZoneIcon = SKImageUtils.getSKImageFromBitMap(selectedZoneIconBitmap, ZONE_SELECTED_IMAGE_SIZE, SKFilterQuality.High);
                    }
                    DrawIconOnCanvas(canvas,_selectedZoneIcon,centerPoint,RotationDegree);
                }
            }
            else
            {
                // Unselected zones get their icon first and then a border chosen by keep-in type
                // and transparency.
                var centerPoint = CalculateCenterPoint();
                DrawIconOnCanvas(canvas,_zoneIcon,centerPoint,RotationDegree);
                canvas.DrawPath(Path,IsKeepIn()
                    ?IsTransparent ?TransparentKeepInZoneBorderPaint: KeepInZoneBorderPaint
                    :IsTransparent?TransparentKeepOutZoneBorderPaint: KeepOutZoneBorderPaint);
            }

        }


        public bool IsKeepIn()
        {
            // Zone types KeepInBoth, KeepInDry and KeepInWet count as keep-in; every other value
            // takes the keep-out paints.
            return ZoneType == MapZoneType.KeepInBoth || ZoneType == MapZoneType.KeepInDry ||
                   ZoneType == MapZoneType.KeepInWet;
        }

        /// <summary>
        /// Linear interpolation: ratio = distance / |direction - start|, so the result lies that
        /// far from the start toward direction, and a negative distance moves away. If the two
        /// points coincide the ratio is not finite and so are the coordinates.
        /// </summary>
        public SKPoint CalculatePointInDirection(SKPoint startingPoint, SKPoint direction, double distanceInDirection)
        {
            var directionDistance = CalculateDistance(startingPoint, direction);
            var ratio = distanceInDirection / directionDistance;
            var newX = (float)((1 - ratio) * startingPoint.X + ratio * direction.X);
            var newY = (float)((1 - ratio) * startingPoint.Y + ratio * direction.Y);
            return new SKPoint(newX, newY);
        }

        /// <summary>
        /// Extends the segment from direction through startingPoint: ratio = (d + k) / d places the
        /// result k units beyond startingPoint on the far side from direction.
        /// </summary>
        public SKPoint CalculatePointInOppositeDirection(SKPoint startingPoint, SKPoint direction, double distanceInDirection)
        {
            var directionDistance = CalculateDistance(direction, startingPoint);
            var ratio = (directionDistance + distanceInDirection) / directionDistance;
            var newX = (float)((1 - ratio) * direction.X + ratio * startingPoint.X);
            var newY = (float)((1 - ratio) * direction.Y + ratio * startingPoint.Y);
            return new SKPoint(newX, newY);
        }

        /// <summary>
        /// Averages the vertices, which matches the area centroid only for shapes such as
        /// rectangles; an empty path gives 0/0 coordinates.
        /// </summary>
        public SKPoint CalculateCenterPoint()
        {
            float x = 0, y = 0;
            var length = Path.Points.Length;
            foreach (var point in Path.Points)
            {
                x += point.X;
                y += point.Y;
            }

            x = (float)x / length;
            y = (float)y / length;
            return new SKPoint(x, y);
        }

        /// <summary>
        /// Maps each zone type to an image resource name; a value outside the five listed types
        /// returns null.
        /// </summary>
        public static string GetImageSourceForZone(MapZoneType zoneType)
        {
            switch (zoneType)
            {
                case MapZoneType.KeepInBoth:
                    return "keep_in_zone_both";
                case MapZoneType.KeepInDry:
                    return "keep_in_zone_dry";
                case MapZoneType.KeepInWet:
                    return "keep_in_zone_wet";
                case MapZoneType.KeepOutBoth:
                    return "keep_out_zone_both";
                case MapZoneType.KeepOutWet:
                    return "keep_out_zone_wet";
            }

            return null;
        }

        private void DrawIconOnCanvas(SKCanvas canvas, SKImage icon, SKPoint centerPoint,float rotationDegree)
        {
            // A missing icon is silently skipped.
            if (icon == null) return;
            // Width / 2 is integer division, so odd-sized icons sit half a unit off centre.
            var location = new SKPoint(centerPoint.X - (icon.Width / 2), centerPoint.Y - (icon.Height / 2));
            // The canvas is turned by -rotationDegree about the icon centre for the draw and then
            // turned back, leaving the canvas transform as it was.
            canvas.RotateDegrees(rotationDegree*-1,centerPoint.X,centerPoint.Y);
            canvas.DrawImage(icon,location);
            canvas.RotateDegrees(rotationDegree, centerPoint.X, centerPoint.Y);

        }


        /// <summary>
        /// IsKeepIn treats the first three values as keep-in and the rest as keep-out.
        /// </summary>
        public enum MapZoneType
        {
            KeepInWet,
            KeepInDry,
            KeepInBoth,
            KeepOutWet,
            KeepOutBoth
        }
    }
}
