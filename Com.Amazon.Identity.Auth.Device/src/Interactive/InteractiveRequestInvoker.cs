/*
 * Wraps a Java object whose class extends the abstract InteractiveRequest when no more specific
 * managed type is known, so its abstract getters can be called from .NET. Both getters send their
 * call through the shared _members table to the Java object and turn the returned local reference
 * into a managed value.
 */
using System;
using Android.Runtime;
using Com.Amazon.Identity.Auth.Device.Api;

namespace Com.Amazon.Identity.Auth.Device.Interactive
{
    [global::Android.Runtime.Register("com/amazon/identity/auth/device/interactive/InteractiveRequest", DoNotGenerateAcw = true)]
    internal class InteractiveRequestInvoker : global::Com.Amazon.Identity.Auth.Device.Interactive.InteractiveRequest
    {

        /// <summary>
        /// Wraps an existing Java reference; transfer says whether this peer takes over that
        /// reference or only borrows it.
        /// </summary>
        public InteractiveRequestInvoker(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        /// <summary>
        /// Keyed by the JNI class name, so every method lookup below resolves against that Java
        /// class.
        /// </summary>
        internal static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers("com/amazon/identity/auth/device/interactive/InteractiveRequest", typeof(InteractiveRequestInvoker));

        public override global::Java.Interop.JniPeerMembers JniPeerMembers
        {
            get { return _members; }
        }

        protected override global::System.Type ThresholdType
        {
            get { return _members.ManagedPeerType; }
        }


        public override unsafe global::Java.Lang.Class ListenerClass
        {
            [global::Android.Runtime.Register("getListenerClass", "()Ljava/lang/Class;", "GetGetListenerClassHandler")]
            get
            {
                // With no arguments, null is passed; TransferLocalRef makes the wrapper own and
                // release the returned local reference.
                return global::Java.Lang.Object.GetObject<global::Java.Lang.Class>(_members.InstanceMethods.InvokeAbstractObjectMethod("getListenerClass.()Ljava/lang/Class;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        public override unsafe global::System.String RequestType
        {
            [global::Android.Runtime.Register("getRequestType", "()Ljava/lang/String;", "GetGetRequestTypeHandler")]
            get
            {
                // GetString copies the Java string into a managed string and releases the local
                // reference.
                return global::Android.Runtime.JNIEnv.GetString(_members.InstanceMethods.InvokeAbstractObjectMethod("getRequestType.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
            }
        }
    }
}
