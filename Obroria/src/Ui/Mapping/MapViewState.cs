using System;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;

namespace Obroria.Ui.Mapping
{
    /// <summary>
    /// Where the map stands on the canvas (MapMatrix: pan, zoom and rotation) and the node a
    /// gesture is editing. Gestures arrive in canvas pixels.
    /// </summary>
    public class MapViewState
    {
        private const float MIN_SCALE = 0.5f;
        private const float MAX_SCALE = 5f;

        private SKMatrix _mapMatrix = SKMatrix.Identity;
        private SKMatrix _cachedMatrix = SKMatrix.Identity;

        public bool IsEditable { get; set; }

        public double MapScale { get; set; } = 1;

        public SKRect MapRect { get; set; }

        public SKRect MapPanBoundsRect { get; set; }

        public MapNode DraggingNode { get; set; }

        public MapZoneNode RotatingNode { get; set; }

        public float CanvasRotationDegree { get; private set; }

        /// <summary>
        /// Setting the matrix keeps the last non-identity one, which GetCachedMatrix brings back.
        /// </summary>
        public SKMatrix MapMatrix
        {
            get => _mapMatrix;
            set
            {
                if (!_mapMatrix.IsIdentity)
                    _cachedMatrix = _mapMatrix;
                _mapMatrix = value;
            }
        }

        /// <summary>
        /// The zoom the map is drawn at.
        /// </summary>
        public float CanvasScale => (float)Math.Sqrt(_mapMatrix.ScaleX * _mapMatrix.ScaleX + _mapMatrix.SkewY * _mapMatrix.SkewY);

        public void GetCachedMatrix()
        {
            _mapMatrix = _cachedMatrix;
        }

        /// <summary>
        /// The node under the point: selected nodes first, then zones before walls. Null when the
        /// tap is on no node.
        /// </summary>
        public MapNode TapCanvas(SKPoint canvasPoint, List<MapNode> nodes, List<MapNode> selectedNodes)
        {
            var mapPoint = _mapMatrix.Invert().MapPoint(canvasPoint);
            return selectedNodes.Concat(nodes.OrderBy(node => node is MapZoneNode ? 0 : 1))
                .FirstOrDefault(node => node != null && node.HitTest(mapPoint.X, mapPoint.Y, true));
        }

        /// <summary>
        /// Moves the node being dragged, or else pans the map while it stays within the pan bounds.
        /// </summary>
        public void DragMap(float dx, float dy)
        {
            if (IsEditable && DraggingNode != null)
            {
                var offset = _mapMatrix.Invert().MapVector(dx, dy);
                switch (DraggingNode)
                {
                    case MapZoneNode zone when zone.IsScaling:
                        var points = zone.Path.Points;
                        points[zone.PressedPointIndex.Value] += offset;
                        var path = new SKPath();
                        path.AddPoly(points, true);
                        zone.Path = path;
                        break;
                    case MapZoneNode zone:
                        zone.Path.Offset(offset);
                        break;
                    case MapWallNode wall:
                        wall.Move(offset);
                        break;
                }
                return;
            }

            var moved = _mapMatrix.PostConcat(SKMatrix.CreateTranslation(dx, dy));
            if (MapPanBoundsRect.IsEmpty || moved.MapRect(MapRect).IntersectsWith(MapPanBoundsRect))
                MapMatrix = moved;
        }

        /// <summary>
        /// Turns the zone being rotated about its centre, or else the map about the gesture's centre.
        /// </summary>
        public void RotateAbout(float degrees, SKPoint canvasCenter)
        {
            if (IsEditable && RotatingNode != null)
            {
                var center = RotatingNode.CalculateCenterPoint();
                RotatingNode.Path.Transform(SKMatrix.CreateRotationDegrees(degrees, center.X, center.Y));
                return;
            }

            MapMatrix = _mapMatrix.PostConcat(SKMatrix.CreateRotationDegrees(degrees, canvasCenter.X, canvasCenter.Y));
            CanvasRotationDegree += degrees;
        }

        /// <summary>
        /// Zooms about the gesture's centre, within half and five times the map's scale.
        /// </summary>
        public void Pinch(float scale, SKPoint canvasCenter)
        {
            var newScale = CanvasScale * scale;
            if (newScale < MIN_SCALE * MapScale || newScale > MAX_SCALE * MapScale)
                return;
            MapMatrix = _mapMatrix.PostConcat(SKMatrix.CreateScale(scale, scale, canvasCenter.X, canvasCenter.Y));
        }
    }
}
