/*
 * Carries the three values of a request-failed callback, namely the Android context, the request
 * record and the Java exception, as read-only properties for a .NET event handler.
 */
using System;
using Android.Content;
using Com.Amazon.Identity.Auth.Device;
using Java.Lang;

namespace Com.Amazon.Identity.Auth.Device.Interactive
{
    public class RequestErrorEventArgs : EventArgs
    {

        /// <summary>
        /// Stores the arguments as given without null checks.
        /// </summary>
        public RequestErrorEventArgs(Context p0, InteractiveRequestRecord p1, global::Java.Lang.Exception p2)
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

        global::Java.Lang.Exception p2;
        public global::Java.Lang.Exception P2
        {
            get { return p2; }
        }
    }
}
