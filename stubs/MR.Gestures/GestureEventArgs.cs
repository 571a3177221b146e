// Stand-in for MR.Gestures (Forms part): the event arguments of the gestures, in view coordinates.
using System;
using Xamarin.Forms;

namespace MR.Gestures
{
    public class BaseGestureEventArgs : EventArgs
    {
        /// <summary>Every finger on the view.</summary>
        public Point[] Touches { get; set; } = new Point[0];

        /// <summary>The middle of the touches.</summary>
        public Point Center { get; set; }
    }

    public class DownUpEventArgs : BaseGestureEventArgs
    {
        /// <summary>The indexes in Touches of the fingers that went down or up.</summary>
        public int[] TriggeringTouches { get; set; } = new int[0];
    }

    public class TapEventArgs : BaseGestureEventArgs
    {
    }

    public class PanEventArgs : BaseGestureEventArgs
    {
        /// <summary>The move since the last Panning event.</summary>
        public Point DeltaDistance { get; set; }
    }

    public class PinchEventArgs : BaseGestureEventArgs
    {
        /// <summary>The scale factor since the last Pinching event.</summary>
        public double DeltaScale { get; set; } = 1;
    }

    public class RotateEventArgs : BaseGestureEventArgs
    {
        /// <summary>The angle in degrees since the last Rotating event.</summary>
        public double DeltaAngle { get; set; }
    }
}
