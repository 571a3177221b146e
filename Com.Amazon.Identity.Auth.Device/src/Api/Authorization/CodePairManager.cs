/*
 * Exposes the Java class's static code-pair operations to managed code. Each static method packs
 * its single argument into a one-slot JNI argument array. It then calls the static Java method
 * found in _members by name and signature. It keeps the managed argument alive until that call
 * returns. A null argument reaches Java as a null reference. The constructors only create or wrap
 * a Java instance, and none of the operations needs an instance.
 */
using System;
using Com.Amazon.Identity.Auth.Device.Endpoint;
using Android.Runtime;
using Java.Interop;

namespace Com.Amazon.Identity.Auth.Device.Api.Authorization
{
    [global::Android.Runtime.Register ("com/amazon/identity/auth/device/api/authorization/CodePairManager", DoNotGenerateAcw=true)]
    public class CodePairManager : global::Java.Lang.Object
    {
        /// <summary>
        /// Per-class table of the JNI class reference and static method IDs that every call below
        /// uses.
        /// </summary>
        internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/api/authorization/CodePairManager", typeof (CodePairManager));

        internal static IntPtr class_ref {
            get {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        public override global::Java.Interop.JniPeerMembers JniPeerMembers {
            get { return _members; }
        }

        protected override IntPtr ThresholdClass {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        protected override global::System.Type ThresholdType {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Used when the runtime wraps a Java object that already exists; transfer decides whether
        /// this peer takes over the reference.
        /// </summary>
        protected CodePairManager (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        /// <summary>
        /// If a handle is already set, the Java object exists and is not created again. Otherwise
        /// the object is allocated for the runtime type, its local reference is handed to this
        /// peer, and then the Java constructor runs.
        /// </summary>
        [Register (".ctor", "()V", "")]
        public unsafe CodePairManager () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            if (Handle != IntPtr.Zero)
                return;

            try {
                var __r = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
                SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance ("()V", this, null);
            } finally {
            }
        }

        /// <summary>
        /// Hands the request to the Java static method. Nothing comes back to the caller here, so
        /// any outcome depends on the Java side and the request object it was given.
        /// </summary>
        [Register ("createCodePair", "(Lcom/amazon/identity/auth/device/api/authorization/CreateCodePairRequest;)V", "")]
        public static unsafe void CreateCodePair (global::Com.Amazon.Identity.Auth.Device.Api.Authorization.CreateCodePairRequest request)
        {
            const string __id = "createCodePair.(Lcom/amazon/identity/auth/device/api/authorization/CreateCodePairRequest;)V";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue ((request == null) ? IntPtr.Zero : ((global::Java.Lang.Object) request).Handle);
                _members.StaticMethods.InvokeVoidMethod (__id, __args);
            } finally {
                // Only the raw handle was passed to Java. Keeping the managed peer reachable until
                // here stops it from being collected and its reference released while the Java
                // call still uses it.
                GC.KeepAlive (request);
            }
        }

        /// <summary>
        /// Same pattern as CreateCodePair, for a token request.
        /// </summary>
        [Register ("getToken", "(Lcom/amazon/identity/auth/device/api/authorization/GetTokenRequest;)V", "")]
        public static unsafe void GetToken (global::Com.Amazon.Identity.Auth.Device.Api.Authorization.GetTokenRequest request)
        {
            const string __id = "getToken.(Lcom/amazon/identity/auth/device/api/authorization/GetTokenRequest;)V";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue ((request == null) ? IntPtr.Zero : ((global::Java.Lang.Object) request).Handle);
                _members.StaticMethods.InvokeVoidMethod (__id, __args);
            } finally {
                GC.KeepAlive (request);
            }
        }

        /// <summary>
        /// Passes the expiration time to Java and returns the Java boolean result unchanged.
        /// </summary>
        [Register ("hasCodePairExpired", "(Ljava/util/Date;)Z", "")]
        public static unsafe bool HasCodePairExpired (global::Java.Util.Date expirationTime)
        {
            const string __id = "hasCodePairExpired.(Ljava/util/Date;)Z";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue ((expirationTime == null) ? IntPtr.Zero : ((global::Java.Lang.Object) expirationTime).Handle);
                var __rm = global::Com.Amazon.Identity.Auth.Device.Api.Authorization.CodePairManager._members.StaticMethods.InvokeBooleanMethod (__id, __args);
                return __rm;
            } finally {
                GC.KeepAlive (expirationTime);
            }
        }

        /// <summary>
        /// Passes the object to the Java static setter. Because the method is static, the setting
        /// is not tied to any CodePairManager instance.
        /// </summary>
        [Register ("setServerCommunication", "(Lcom/amazon/identity/auth/device/endpoint/ServerCommunication;)V", "")]
        public static unsafe void SetServerCommunication (global::Com.Amazon.Identity.Auth.Device.Endpoint.ServerCommunication serverCommunication)
        {
            const string __id = "setServerCommunication.(Lcom/amazon/identity/auth/device/endpoint/ServerCommunication;)V";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue ((serverCommunication == null) ? IntPtr.Zero : ((global::Java.Lang.Object) serverCommunication).Handle);
                _members.StaticMethods.InvokeVoidMethod (__id, __args);
            } finally {
                GC.KeepAlive (serverCommunication);
            }
        }
    }
}
