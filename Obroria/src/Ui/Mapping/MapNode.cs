using System;
using SkiaSharp;

namespace Obroria.Ui.Mapping
{
    /// <summary>
    /// An area drawn on the map (a zone or a virtual wall), in map coordinates.
    /// </summary>
    public abstract class MapNode
    {
        public uint Id { get; protected set; }

        /// <summary>
        /// A temporary node is an area of a one-time clean, not one the robot keeps.
        /// </summary>
        public bool Temporary { get; protected set; }

        /// <summary>
        /// With hitWithinBounds only the inside counts; otherwise the handles count as well.
        /// </summary>
        public abstract bool HitTest(float x, float y, bool hitWithinBounds = false);

        /// <summary>
        /// Picks the handle under the point, which a drag then moves.
        /// </summary>
        public abstract void SetDraggingPoint(SKPoint point);

        public abstract void Draw(SKCanvas canvas, bool isSelected);

        protected static float CalculateDistance(SKPoint a, SKPoint b) => (float)Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y));
    }
}
