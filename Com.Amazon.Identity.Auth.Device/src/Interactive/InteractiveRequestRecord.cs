/*
 * Wraps a Java parcelable record that holds a request id string and a Bundle of extras. The public
 * constructor builds the Java object through JNI, and the getters, DescribeContents and
 * WriteToParcel then forward to Java instance methods through the shared _members table. Creator
 * exposes the Java CREATOR field, which Android uses to rebuild records from a Parcel.
 */
using System;
using Android.Runtime;
using Java.Interop;
using Com.Amazon.Identity.Auth.Device.Workflow;

namespace Com.Amazon.Identity.Auth.Device.Interactive
{
    [global::Android.Runtime.Register("com/amazon/identity/auth/device/interactive/InteractiveRequestRecord", DoNotGenerateAcw = true)]
    public sealed class InteractiveRequestRecord : global::Java.Lang.Object, global::Android.OS.IParcelable
    {
        [global::Android.Runtime.RegisterAttribute("CREATOR")]
        public static global::Android.OS.IParcelableCreator Creator
        {
            get
            {
                // Each read fetches the static field again and wraps the returned reference.
                return global::Java.Lang.Object.GetObject<global::Android.OS.IParcelableCreator>(_members.StaticFields.GetObjectValue("CREATOR.Landroid/os/Parcelable$Creator;").Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        internal static IntPtr class_ref
        {
            get
            {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        public override global::Java.Interop.JniPeerMembers JniPeerMembers
        {
            get { return _members; }
        }

        /// <summary>
        /// Like class_ref, this gives the raw JNI class handle taken from _members.
        /// </summary>
        protected override IntPtr ThresholdClass
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        protected override global::System.Type ThresholdType
        {
            get { return _members.ManagedPeerType; }
        }

        internal static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers("com/amazon/identity/auth/device/interactive/InteractiveRequestRecord", typeof(InteractiveRequestRecord));

        /// <summary>
        /// Wraps an existing Java reference instead of creating a new Java object.
        /// </summary>
        internal InteractiveRequestRecord(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        [Register(".ctor", "(Ljava/lang/String;Landroid/os/Bundle;)V", "")]
        public unsafe InteractiveRequestRecord(string requestId, global::Android.OS.Bundle requestExtras) : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // A non-zero Handle means this peer is already bound to a Java object, so no second
            // Java instance is created.
            if (Handle != IntPtr.Zero)
                return;

            // Creates a Java string local reference; the finally block deletes it whether
            // construction succeeds or throws.
            IntPtr native_requestId = JNIEnv.NewString(requestId);
            try
            {
                var __args = stackalloc JniArgumentValue[2];
                __args[0] = new JniArgumentValue(native_requestId);
                // A null requestExtras is passed as a null JNI reference rather than failing here.
                __args[1] = new JniArgumentValue((requestExtras == null) ? IntPtr.Zero : ((global::Java.Lang.Object)requestExtras).Handle);
                // StartCreateInstance creates the Java object for this constructor signature,
                // SetHandle binds it to this peer, and only then does FinishCreateInstance
                // complete construction; the signature string must match in both calls.
                var __r = _members.InstanceMethods.StartCreateInstance("(Ljava/lang/String;Landroid/os/Bundle;)V", this.GetType(), __args);
                SetHandle(__r.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance("(Ljava/lang/String;Landroid/os/Bundle;)V", this, __args);
            }
            finally
            {
                JNIEnv.DeleteLocalRef(native_requestId);
                // Keeps requestExtras reachable until the JNI call that used its raw handle has
                // returned.
                global::System.GC.KeepAlive(requestExtras);
            }
        }

        public unsafe global::Android.OS.Bundle RequestExtras
        {
            [Register("getRequestExtras", "()Landroid/os/Bundle;", "")]
            get
            {
                // Returns a managed wrapper around the Java bundle and takes ownership of the
                // local reference.
                return global::Java.Lang.Object.GetObject<global::Android.OS.Bundle>(_members.InstanceMethods.InvokeAbstractObjectMethod("getRequestExtras.()Landroid/os/Bundle;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        public unsafe string RequestId
        {
            [Register("getRequestId", "()Ljava/lang/String;", "")]
            get
            {
                return JNIEnv.GetString(_members.InstanceMethods.InvokeAbstractObjectMethod("getRequestId.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        [Register("describeContents", "()I", "")]
        public unsafe int DescribeContents()
        {
            // Passes on the Java method's return value unchanged.
            int __rm = _members.InstanceMethods.InvokeAbstractInt32Method("describeContents.()I", this, null);
            return __rm;
        }

        [Register("writeToParcel", "(Landroid/os/Parcel;I)V", "")]
        public unsafe void WriteToParcel(global::Android.OS.Parcel dest, [global::Android.Runtime.GeneratedEnum] global::Android.OS.ParcelableWriteFlags flags)
        {
            var __args = stackalloc JniArgumentValue[2];
            __args[0] = new JniArgumentValue((dest == null) ? IntPtr.Zero : ((global::Java.Lang.Object)dest).Handle);
            // The enum is passed as its underlying int, the form the Java signature expects.
            __args[1] = new JniArgumentValue((int)flags);
            _members.InstanceMethods.InvokeAbstractVoidMethod("writeToParcel.(Landroid/os/Parcel;I)V", this, __args);
            // Keeps dest reachable until Java has finished writing to it through its raw handle.
            global::System.GC.KeepAlive(dest);
        }

    }
}
