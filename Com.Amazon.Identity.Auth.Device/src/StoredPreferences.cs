/*
 * Lets C# callers read and write a context's stored region, sandbox-mode flag and SSO-token flag
 * by calling static Java methods through JNI. Each wrapper puts its arguments into a
 * stack-allocated JNI argument array and calls the static method named by an id string through the
 * shared _members table. It then converts the result and keeps the managed arguments alive until
 * the call returns. The class keeps no state of its own, so any value a setter stores is held on
 * the Java side.
 */
using System;
using Android.Runtime;
using Java.Interop;
using Com.Amazon.Identity.Auth.Device.Api.Authorization;

namespace Com.Amazon.Identity.Auth.Device
{
    [Register("com/amazon/identity/auth/device/StoredPreferences", DoNotGenerateAcw = true)]
    public sealed class StoredPreferences : Java.Lang.Object
    {
        /// <summary>
        /// JNI handle of the Java class, read from the shared member table so every access uses the
        /// same cached class reference.
        /// </summary>
        internal static nint class_ref
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        public override Java.Interop.JniPeerMembers JniPeerMembers
        {
            get { return _members; }
        }

        protected override nint ThresholdClass
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        protected override System.Type ThresholdType
        {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Shared lookup table for the Java class. Every static call below resolves its method
        /// through it by id string, so this class name must match the Register attribute.
        /// </summary>
        internal readonly static Java.Interop.JniPeerMembers _members = new XAPeerMembers("com/amazon/identity/auth/device/StoredPreferences", typeof(StoredPreferences));

        /// <summary>
        /// Wraps an existing Java object; transfer says whether this peer takes ownership of
        /// javaReference.
        /// </summary>
        internal StoredPreferences(nint javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        [Register(".ctor", "()V", "")]
        public unsafe StoredPreferences() : base(System.IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // A nonzero handle means a Java object is already attached to this peer, so no new one
            // is created.
            if (Handle != System.IntPtr.Zero)
                return;

            // Creation has three steps that must stay in this order: start creation with the
            // no-argument signature, attach the returned local reference so this peer owns it,
            // then finish creation before the object is used.
            Java.Interop.JniObjectReference __o = _members.InstanceMethods.StartCreateInstance("()V", GetType(), null);
            SetHandle(__o.Handle, JniHandleOwnership.TransferLocalRef);
            _members.InstanceMethods.FinishCreateInstance("()V", this, null);
        }

        [Register("getRegion", "(Landroid/content/Context;)Lcom/amazon/identity/auth/device/api/authorization/Region;", "")]
        public static unsafe Region GetRegion(Android.Content.Context context)
        {
            // The id joins the Java method name to its JNI signature. It must match the Java
            // declaration exactly or the method lookup fails.
            const string __id = "getRegion.(Landroid/content/Context;)Lcom/amazon/identity/auth/device/api/authorization/Region;";
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                // A null context is passed to Java as a zero handle rather than failing here.
                __args[0] = new JniArgumentValue((context == null) ? System.IntPtr.Zero : ((Java.Lang.Object)context).Handle);
                var __rm = _members.StaticMethods.InvokeObjectMethod(__id, __args);
                // TransferLocalRef gives the returned local reference to the wrapper, which then
                // releases it.
                return Java.Lang.Object.GetObject<Com.Amazon.Identity.Auth.Device.Api.Authorization.Region>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
            finally
            {
                // Keeps the managed context alive until the native call finishes, so its handle
                // stays valid while Java uses it.
                GC.KeepAlive(context);
            }
        }

        [Register("isSandboxMode", "(Landroid/content/Context;)Z", "")]
        public static unsafe bool IsSandboxMode(Android.Content.Context context)
        {
            const string __id = "isSandboxMode.(Landroid/content/Context;)Z";
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue((context == null) ? System.IntPtr.Zero : ((Java.Lang.Object)context).Handle);
                // The Java boolean comes back directly as a C# bool, with no further conversion.
                var __rm = _members.StaticMethods.InvokeBooleanMethod(__id, __args);
                return __rm;
            }
            finally
            {
                GC.KeepAlive(context);
            }
        }

        [Register("isTokenObtainedFromSSO", "(Landroid/content/Context;)Z", "")]
        public static unsafe bool IsTokenObtainedFromSSO(Android.Content.Context context)
        {
            const string __id = "isTokenObtainedFromSSO.(Landroid/content/Context;)Z";
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue((context == null) ? System.IntPtr.Zero : ((Java.Lang.Object)context).Handle);
                var __rm = _members.StaticMethods.InvokeBooleanMethod(__id, __args);
                return __rm;
            }
            finally
            {
                GC.KeepAlive(context);
            }
        }

        [Register("setRegion", "(Landroid/content/Context;Lcom/amazon/identity/auth/device/api/authorization/Region;)V", "")]
        public static unsafe void SetRegion(Android.Content.Context context, Region region)
        {
            const string __id = "setRegion.(Landroid/content/Context;Lcom/amazon/identity/auth/device/api/authorization/Region;)V";
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[2];
                __args[0] = new JniArgumentValue((context == null) ? System.IntPtr.Zero : ((Java.Lang.Object)context).Handle);
                // region is passed the same way as context, so a null region also becomes a zero
                // handle.
                __args[1] = new JniArgumentValue((region == null) ? System.IntPtr.Zero : ((Java.Lang.Object)region).Handle);
                _members.StaticMethods.InvokeVoidMethod(__id, __args);
            }
            finally
            {
                GC.KeepAlive(context);
                // Both reference arguments are kept alive; the bool arguments in the setters below
                // travel by value and need no such call.
                GC.KeepAlive(region);
            }
        }

        [Register("setSandboxMode", "(Landroid/content/Context;Z)V", "")]
        public static unsafe void SetSandboxMode(Android.Content.Context context, bool sandboxMode)
        {
            const string __id = "setSandboxMode.(Landroid/content/Context;Z)V";
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[2];
                __args[0] = new JniArgumentValue((context == null) ? System.IntPtr.Zero : ((Java.Lang.Object)context).Handle);
                // The flag is copied into the argument slot by value, so only context is kept
                // alive below.
                __args[1] = new JniArgumentValue(sandboxMode);
                _members.StaticMethods.InvokeVoidMethod(__id, __args);
            }
            finally
            {
                GC.KeepAlive(context);
            }
        }

        [Register("setTokenObtainedFromSSO", "(Landroid/content/Context;Z)V", "")]
        public static unsafe void SetTokenObtainedFromSSO(Android.Content.Context context, bool isTokenObtainedFromSSO)
        {
            const string __id = "setTokenObtainedFromSSO.(Landroid/content/Context;Z)V";
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[2];
                __args[0] = new JniArgumentValue((context == null) ? System.IntPtr.Zero : ((Java.Lang.Object)context).Handle);
                // As in SetSandboxMode, the flag is passed by value and needs no keep-alive.
                __args[1] = new JniArgumentValue(isTokenObtainedFromSSO);
                _members.StaticMethods.InvokeVoidMethod(__id, __args);
            }
            finally
            {
                GC.KeepAlive(context);
            }
        }
    }
}
