// Stand-in for MR.Gestures (Forms part): a ContentView with the touch gesture events the code handles.
// The platform that sees the touches raises them through the Raise methods.
using System;

namespace MR.Gestures
{
    public class ContentView : Xamarin.Forms.ContentView
    {
        public event EventHandler<DownUpEventArgs> Down;
        public event EventHandler<DownUpEventArgs> Up;
        public event EventHandler<TapEventArgs> Tapped;
        public event EventHandler<PanEventArgs> Panning;
        public event EventHandler<PinchEventArgs> Pinching;
        public event EventHandler<RotateEventArgs> Rotating;

        public void RaiseDown(DownUpEventArgs e) => Down?.Invoke(this, e);
        public void RaiseUp(DownUpEventArgs e) => Up?.Invoke(this, e);
        public void RaiseTapped(TapEventArgs e) => Tapped?.Invoke(this, e);
        public void RaisePanning(PanEventArgs e) => Panning?.Invoke(this, e);
        public void RaisePinching(PinchEventArgs e) => Pinching?.Invoke(this, e);
        public void RaiseRotating(RotateEventArgs e) => Rotating?.Invoke(this, e);
    }
}
