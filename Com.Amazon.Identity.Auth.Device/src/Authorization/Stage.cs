/*
 * Binds a Java enum with three constants to .NET. Each constant is a static property read from a
 * Java static field, and each read returns a managed wrapper around that field's value. ValueOf
 * and Values call the Java static methods of the same names and wrap the references they return.
 * Every member, including the runtime overrides, reaches Java through the shared _members table,
 * so that table must be set up before any of them runs.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Amazon.Identity.Auth.Device.Authorization
{
    [global::Android.Runtime.Register ("com/amazon/identity/auth/device/authorization/Stage", DoNotGenerateAcw=true)]
    public sealed class Stage : global::Java.Lang.Enum {


        [global::Android.Runtime.Register ("DEVO")]
        public static global::Com.Amazon.Identity.Auth.Device.Authorization.Stage Devo {
            get {
                // Each read looks up the static field again, so no value is cached here.
                // TransferLocalRef passes ownership of the local reference to GetObject, which
                // releases it after wrapping. The field string must match the Java name and
                // descriptor exactly, or the lookup fails.
                return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Authorization.Stage> (_members.StaticFields.GetObjectValue ("DEVO.Lcom/amazon/identity/auth/device/authorization/Stage;").Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        [global::Android.Runtime.Register ("PRE_PROD")]
        public static global::Com.Amazon.Identity.Auth.Device.Authorization.Stage PreProd {
            get {
                return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Authorization.Stage> (_members.StaticFields.GetObjectValue ("PRE_PROD.Lcom/amazon/identity/auth/device/authorization/Stage;").Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        [global::Android.Runtime.Register ("PROD")]
        public static global::Com.Amazon.Identity.Auth.Device.Authorization.Stage Prod {
            get {
                return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Authorization.Stage> (_members.StaticFields.GetObjectValue ("PROD.Lcom/amazon/identity/auth/device/authorization/Stage;").Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// This is the raw JNI class handle, taken from _members on every call.
        /// </summary>
        internal static IntPtr class_ref {
            get {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        public override global::Java.Interop.JniPeerMembers JniPeerMembers {
            get {
                return _members;
            }
        }

        /// <summary>
        /// The two threshold overrides give the base Java.Lang.Object this binding's Java class and
        /// managed type.
        /// </summary>
        protected override IntPtr ThresholdClass {
            get {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        protected override global::System.Type ThresholdType {
            get {
                return _members.ManagedPeerType;
            }
        }

        /// <summary>
        /// The runtime uses this to wrap an existing Java reference, and transfer says who owns
        /// that handle.
        /// </summary>
        internal Stage (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        [global::Android.Runtime.Register ("valueOf", "(Ljava/lang/String;)Lcom/amazon/identity/auth/device/authorization/Stage;", "")]
        public static unsafe global::Com.Amazon.Identity.Auth.Device.Authorization.Stage ValueOf (string name)
        {
            // The Java string is created before the try so the finally block always deletes its
            // local reference, even when the call throws. Java's valueOf throws for a name that
            // matches no constant.
            IntPtr native_name = JNIEnv.NewString (name);
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (native_name);
                var __rm = _members.StaticMethods.InvokeObjectMethod ("valueOf.(Ljava/lang/String;)Lcom/amazon/identity/auth/device/authorization/Stage;", __args);
                return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Authorization.Stage> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
                JNIEnv.DeleteLocalRef (native_name);
            }
        }

        [global::Android.Runtime.Register ("values", "()[Lcom/amazon/identity/auth/device/authorization/Stage;", "")]
        public static unsafe global::Com.Amazon.Identity.Auth.Device.Authorization.Stage[] Values ()
        {
            // The Java method returns a new array on each call. GetArray wraps its elements into a
            // managed Stage[] and takes ownership of the array reference.
            return (global::Com.Amazon.Identity.Auth.Device.Authorization.Stage[]) JNIEnv.GetArray (_members.StaticMethods.InvokeObjectMethod ("values.()[Lcom/amazon/identity/auth/device/authorization/Stage;", null).Handle, JniHandleOwnership.TransferLocalRef, typeof (global::Com.Amazon.Identity.Auth.Device.Authorization.Stage));
        }

        /// <summary>
        /// Every property and method above resolves its class, fields and methods through this
        /// static instance.
        /// </summary>
        internal static new readonly JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/authorization/Stage", typeof (Stage));
    }
}
