/*
 * Carries the three values of a request-cancelled callback, namely the Android context, the
 * request record and the cancellation details, as read-only properties for a .NET event handler.
 */
using System;
using Android.Content;
using Android.OS;
using Com.Amazon.Identity.Auth.Device.Workflow;
using Java.Lang;

namespace Com.Amazon.Identity.Auth.Device.Interactive
{
    public class RequestCancelEventArgs : EventArgs
    {

        /// <summary>
        /// Stores the arguments as given without null checks.
        /// </summary>
        public RequestCancelEventArgs(Context p0, InteractiveRequestRecord p1, WorkflowCancellation p2)
        {
            this.p0 = p0;
            this.p1 = p1;
            this.p2 = p2;
        }

        Context p0;
        public Context P0
        {
            get { return p0; }
        }

        InteractiveRequestRecord p1;
        public InteractiveRequestRecord P1
        {
            get { return p1; }
        }

        WorkflowCancellation p2;
        public WorkflowCancellation P2
        {
            get { return p2; }
        }
    }
}
