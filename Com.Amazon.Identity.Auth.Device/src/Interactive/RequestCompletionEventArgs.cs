/*
 * Carries the three values of a request-completed callback, namely the Android context, the
 * request record and the result Uri, as read-only properties for a .NET event handler.
 */
using System;
using Android.Content;
using Android.Net;
using Com.Amazon.Identity.Auth.Device.Workflow;
using Java.Lang;

namespace Com.Amazon.Identity.Auth.Device.Interactive
{
    public class RequestCompletionEventArgs : EventArgs
    {

        /// <summary>
        /// Stores the arguments as given without null checks.
        /// </summary>
        public RequestCompletionEventArgs(Context p0, InteractiveRequestRecord p1, global::Android.Net.Uri p2)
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

        global::Android.Net.Uri p2;
        public global::Android.Net.Uri P2
        {
            get { return p2; }
        }
    }
}
