/*
 * Binds a Java listener class for authorization outcomes so that a C# subclass can receive them.
 * Java calls onCancel, onError and onSuccess through the static n_ bridge methods. Each bridge is
 * registered with JNI by the handler getter named in that callback's Register attribute. The
 * bridge wraps the raw handles as managed peers and forwards them to the abstract method that the
 * subclass overrides. The explicit interface methods at the end route the untyped listener
 * interfaces to those same abstract methods. The remaining members call straight into the Java
 * implementation through the shared _members table.
 */
using System;
using Android.Runtime;
using Java.Interop;
using Com.Amazon.Identity.Auth.Device;
using Com.Amazon.Identity.Auth.Device.Interactive;
using Com.Amazon.Identity.Auth.Device.Workflow;

namespace Com.Amazon.Identity.Auth.Device.Api.Authorization
{
    /// <summary>
    /// The attribute maps this type to the Java class path, and DoNotGenerateAcw marks it as a
    /// binding of an existing Java class rather than a new Java type to be emitted for it.
    /// </summary>
    [Register("com/amazon/identity/auth/device/api/authorization/AuthorizeListener", DoNotGenerateAcw = true)]
    public abstract class AuthorizeListener : Java.Lang.Object, Com.Amazon.Identity.Auth.Device.Interactive.IInteractiveListener, ICancellableListener, IListener, Android.Runtime.IJavaObject, System.IDisposable, Java.Interop.IJavaPeerable, Com.Amazon.Identity.Auth.Device.Interactive.IInteractiveAPI, Com.Amazon.Identity.Auth.Device.Interactive.IInternalInteractiveListener
    {
        /// <summary>
        /// Per-class table of the JNI class reference and method IDs for the Java class; every Java
        /// call in this type looks its target up here by name and signature.
        /// </summary>
        internal static readonly JniPeerMembers _members = new XAPeerMembers("com/amazon/identity/auth/device/api/authorization/AuthorizeListener", typeof(AuthorizeListener));

        /// <summary>
        /// JNI handle of the bound Java class, taken from the same table.
        /// </summary>
        internal static IntPtr class_ref
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        public override JniPeerMembers JniPeerMembers
        {
            get { return _members; }
        }

        /// <summary>
        /// These two overrides tell the binding runtime which Java class and managed type this
        /// binding stands for, so it can tell this class apart from managed subclasses of it.
        /// </summary>
        protected override IntPtr ThresholdClass
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        protected override Type ThresholdType
        {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Used when the runtime wraps an object that already exists on the Java side; transfer
        /// says whether this peer takes over the JNI reference it is given.
        /// </summary>
        protected AuthorizeListener(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Creates the Java object behind a managed subclass. The base constructor gets a null
        /// handle; if a handle is already set by the time this body runs, the Java object already
        /// exists and no second instance is made.
        /// </summary>
        [Register(".ctor", "()V", "")]
        public unsafe AuthorizeListener() : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            if (Handle != IntPtr.Zero)
                return;

            // The steps keep this order: the Java object is allocated for the runtime type, this
            // peer takes ownership of the returned local reference, and only then is the Java
            // constructor run against this peer.
            var __r = _members.InstanceMethods.StartCreateInstance("()V", GetType(), null);
            SetHandle(__r.Handle, JniHandleOwnership.TransferLocalRef);
            _members.InstanceMethods.FinishCreateInstance("()V", this, null);
        }

        /// <summary>
        /// Cached bridge delegate, built on first request and then reused so JNI always gets the
        /// same callable.
        /// </summary>
        static Delegate cb_onCancel_Lcom_amazon_identity_auth_device_api_authorization_AuthCancellation_;

        /// <summary>
        /// Named in the Register attribute on OnCancel; the runtime calls it to get the native
        /// method it binds to the Java onCancel when a managed subclass is registered.
        /// </summary>
        static Delegate GetOnCancel_Lcom_amazon_identity_auth_device_api_authorization_AuthCancellation_Handler()
        {
            if (cb_onCancel_Lcom_amazon_identity_auth_device_api_authorization_AuthCancellation_ == null)
                cb_onCancel_Lcom_amazon_identity_auth_device_api_authorization_AuthCancellation_ = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr>)n_OnCancel_Lcom_amazon_identity_auth_device_api_authorization_AuthCancellation_);
            return cb_onCancel_Lcom_amazon_identity_auth_device_api_authorization_AuthCancellation_;
        }

        /// <summary>
        /// Entry point Java reaches when onCancel runs on an object backed by a managed subclass.
        /// Both handles are looked up with DoNotTransfer because the references belong to the JNI
        /// call frame, not to the peers that wrap them.
        /// </summary>
        static void n_OnCancel_Lcom_amazon_identity_auth_device_api_authorization_AuthCancellation_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            AuthorizeListener __this = Java.Lang.Object.GetObject<AuthorizeListener>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            AuthCancellation p0 = Java.Lang.Object.GetObject<AuthCancellation>(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.OnCancel(p0);
        }

        /// <summary>
        /// A subclass must implement this; the attribute ties the Java name and signature to the
        /// handler getter above, which is how a Java-side call ends up here.
        /// </summary>
        [Register("onCancel", "(Lcom/amazon/identity/auth/device/api/authorization/AuthCancellation;)V", "GetOnCancel_Lcom_amazon_identity_auth_device_api_authorization_AuthCancellation_Handler")]
        public abstract void OnCancel(AuthCancellation p0);

        /// <summary>
        /// Same delegate cache, getter and bridge pattern as onCancel, here for onError with an
        /// AuthError argument.
        /// </summary>
        static Delegate cb_onError_Lcom_amazon_identity_auth_device_AuthError_;

        static Delegate GetOnError_Lcom_amazon_identity_auth_device_AuthError_Handler()
        {
            if (cb_onError_Lcom_amazon_identity_auth_device_AuthError_ == null)
                cb_onError_Lcom_amazon_identity_auth_device_AuthError_ = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr>)n_OnError_Lcom_amazon_identity_auth_device_AuthError_);
            return cb_onError_Lcom_amazon_identity_auth_device_AuthError_;
        }

        static void n_OnError_Lcom_amazon_identity_auth_device_AuthError_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            AuthorizeListener __this = Java.Lang.Object.GetObject<AuthorizeListener>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            AuthError p0 = Java.Lang.Object.GetObject<AuthError>(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.OnError(p0);
        }

        [Register("onError", "(Lcom/amazon/identity/auth/device/AuthError;)V", "GetOnError_Lcom_amazon_identity_auth_device_AuthError_Handler")]
        public abstract void OnError(AuthError p0);

        /// <summary>
        /// Same pattern again for onSuccess, wrapping the AuthorizeResult argument before the
        /// abstract handler runs.
        /// </summary>
        static Delegate cb_onSuccess_Lcom_amazon_identity_auth_device_api_authorization_AuthorizeResult_;

        static Delegate GetOnSuccess_Lcom_amazon_identity_auth_device_api_authorization_AuthorizeResult_Handler()
        {
            if (cb_onSuccess_Lcom_amazon_identity_auth_device_api_authorization_AuthorizeResult_ == null)
                cb_onSuccess_Lcom_amazon_identity_auth_device_api_authorization_AuthorizeResult_ = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr>)n_OnSuccess_Lcom_amazon_identity_auth_device_api_authorization_AuthorizeResult_);
            return cb_onSuccess_Lcom_amazon_identity_auth_device_api_authorization_AuthorizeResult_;
        }

        static void n_OnSuccess_Lcom_amazon_identity_auth_device_api_authorization_AuthorizeResult_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            AuthorizeListener __this = Java.Lang.Object.GetObject<AuthorizeListener>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            AuthorizeResult p0 = Java.Lang.Object.GetObject<AuthorizeResult>(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.OnSuccess(p0);
        }

        [Register("onSuccess", "(Lcom/amazon/identity/auth/device/api/authorization/AuthorizeResult;)V", "GetOnSuccess_Lcom_amazon_identity_auth_device_api_authorization_AuthorizeResult_Handler")]
        public abstract void OnSuccess(AuthorizeResult p0);

        /// <summary>
        /// Calls the Java getRequestType nonvirtually, so the bound class's own Java implementation
        /// runs. TransferLocalRef lets the conversion release the returned local reference once the
        /// managed string is built.
        /// </summary>
        public unsafe String RequestType
        {
            [Register("getRequestType", "()Ljava/lang/String;", "")]
            get
            {
                return Android.Runtime.JNIEnv.GetString(_members.InstanceMethods.InvokeNonvirtualObjectMethod("getRequestType.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// Forwards to the Java onRequestCancel implementation; each argument is passed by its
        /// handle, and a null argument becomes a null JNI reference.
        /// </summary>
        [Register("onRequestCancel", "(Landroid/content/Context;Lcom/amazon/identity/auth/device/interactive/InteractiveRequestRecord;Lcom/amazon/identity/auth/device/workflow/WorkflowCancellation;)V", "")]
        public unsafe void OnRequestCancel(Android.Content.Context context, Com.Amazon.Identity.Auth.Device.Interactive.InteractiveRequestRecord request, Com.Amazon.Identity.Auth.Device.Workflow.WorkflowCancellation cancellation)
        {
            const string __id = "onRequestCancel.(Landroid/content/Context;Lcom/amazon/identity/auth/device/interactive/InteractiveRequestRecord;Lcom/amazon/identity/auth/device/workflow/WorkflowCancellation;)V";
            // The argument array lives on the stack only for the duration of this call, which is
            // all JNI needs from it.
            JniArgumentValue* __args = stackalloc JniArgumentValue[3];
            __args[0] = new JniArgumentValue((context == null) ? IntPtr.Zero : ((Java.Lang.Object)context).Handle);
            __args[1] = new JniArgumentValue((request == null) ? IntPtr.Zero : request.Handle);
            __args[2] = new JniArgumentValue((cancellation == null) ? IntPtr.Zero : cancellation.Handle);
            _members.InstanceMethods.InvokeNonvirtualVoidMethod(__id, this, __args);
        }

        /// <summary>
        /// Same shape as OnRequestCancel, passing the completion URI as the third argument.
        /// </summary>
        [Register("onRequestCompletion", "(Landroid/content/Context;Lcom/amazon/identity/auth/device/interactive/InteractiveRequestRecord;Landroid/net/Uri;)V", "")]
        public unsafe void OnRequestCompletion(Android.Content.Context context, Com.Amazon.Identity.Auth.Device.Interactive.InteractiveRequestRecord request, Android.Net.Uri uri)
        {
            const string __id = "onRequestCompletion.(Landroid/content/Context;Lcom/amazon/identity/auth/device/interactive/InteractiveRequestRecord;Landroid/net/Uri;)V";
            JniArgumentValue* __args = stackalloc JniArgumentValue[3];
            __args[0] = new JniArgumentValue((context == null) ? IntPtr.Zero : ((Java.Lang.Object)context).Handle);
            __args[1] = new JniArgumentValue((request == null) ? IntPtr.Zero : request.Handle);
            __args[2] = new JniArgumentValue((uri == null) ? IntPtr.Zero : ((Java.Lang.Object)uri).Handle);
            _members.InstanceMethods.InvokeNonvirtualVoidMethod(__id, this, __args);
        }

        /// <summary>
        /// Same shape again, passing the Java exception as the third argument.
        /// </summary>
        [Register("onRequestError", "(Landroid/content/Context;Lcom/amazon/identity/auth/device/interactive/InteractiveRequestRecord;Ljava/lang/Exception;)V", "")]
        public unsafe void OnRequestError(Android.Content.Context context, Com.Amazon.Identity.Auth.Device.Interactive.InteractiveRequestRecord request, Java.Lang.Exception e)
        {
            const string __id = "onRequestError.(Landroid/content/Context;Lcom/amazon/identity/auth/device/interactive/InteractiveRequestRecord;Ljava/lang/Exception;)V";
            JniArgumentValue* __args = stackalloc JniArgumentValue[3];
            __args[0] = new JniArgumentValue((context == null) ? IntPtr.Zero : ((Java.Lang.Object)context).Handle);
            __args[1] = new JniArgumentValue((request == null) ? IntPtr.Zero : request.Handle);
            __args[2] = new JniArgumentValue((e == null) ? IntPtr.Zero : e.Handle);
            _members.InstanceMethods.InvokeNonvirtualVoidMethod(__id, this, __args);
        }

        /// <summary>
        /// Calls arriving through the generic listener interfaces carry an untyped Java object;
        /// JavaCast converts it to the concrete result type before the abstract handler runs, and
        /// fails if the object is not of that Java type.
        /// </summary>
        void Com.Amazon.Identity.Auth.Device.Interactive.IInteractiveListener.OnCancel(Java.Lang.Object p0)
        {
            OnCancel(Java.Interop.JavaObjectExtensions.JavaCast<Com.Amazon.Identity.Auth.Device.Api.Authorization.AuthCancellation>(p0));
        }

        void Com.Amazon.Identity.Auth.Device.Interactive.IInteractiveListener.OnError(Java.Lang.Object p0)
        {
            OnError(Java.Interop.JavaObjectExtensions.JavaCast<Com.Amazon.Identity.Auth.Device.AuthError>(p0));
        }

        void Com.Amazon.Identity.Auth.Device.Interactive.IInteractiveListener.OnSuccess(Java.Lang.Object p0)
        {
            OnSuccess(Java.Interop.JavaObjectExtensions.JavaCast<Com.Amazon.Identity.Auth.Device.Api.Authorization.AuthorizeResult>(p0));
        }

        /// <summary>
        /// The cancellable-listener interface maps onto the same three handlers with the same
        /// casts.
        /// </summary>
        void Com.Amazon.Identity.Auth.Device.Api.ICancellableListener.OnCancel(Java.Lang.Object p0)
        {
            OnCancel(Java.Interop.JavaObjectExtensions.JavaCast<Com.Amazon.Identity.Auth.Device.Api.Authorization.AuthCancellation>(p0));
        }

        void Com.Amazon.Identity.Auth.Device.Api.ICancellableListener.OnError(Java.Lang.Object p0)
        {
            OnError(Java.Interop.JavaObjectExtensions.JavaCast<Com.Amazon.Identity.Auth.Device.AuthError>(p0));
        }

        void Com.Amazon.Identity.Auth.Device.Api.ICancellableListener.OnSuccess(Java.Lang.Object p0)
        {
            OnSuccess(Java.Interop.JavaObjectExtensions.JavaCast<Com.Amazon.Identity.Auth.Device.Api.Authorization.AuthorizeResult>(p0));
        }

        /// <summary>
        /// The base listener interface has no cancel callback, so only error and success are routed
        /// here.
        /// </summary>
        void Com.Amazon.Identity.Auth.Device.Api.IListener.OnError(Java.Lang.Object p0)
        {
            OnError(Java.Interop.JavaObjectExtensions.JavaCast<Com.Amazon.Identity.Auth.Device.AuthError>(p0));
        }

        void Com.Amazon.Identity.Auth.Device.Api.IListener.OnSuccess(Java.Lang.Object p0)
        {
            OnSuccess(Java.Interop.JavaObjectExtensions.JavaCast<Com.Amazon.Identity.Auth.Device.Api.Authorization.AuthorizeResult>(p0));
        }
    }
}
