/*
 * Exposes three Java classes of the Login with Amazon device auth library to C# as Android wrapper
 * types, with each managed call marshalled over JNI to the matching Java method. RequestManager
 * runs authorization requests: ExecuteRequest starts one, and HandleResponse with
 * GetRequestIdFromResponseUri lets an app pass a returning response URI back to it. It is built
 * around an ExternalBrowserManager, whose OpenUrl can be overridden in C# because Java calls into
 * managed code through a registered callback. CompatibilityUtil has a single static check on the
 * app's manifest setup. Every wrapper keeps its argument objects alive until the Java call
 * returns.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Amazon.Identity.Auth.Device
{
    // Metadata.xml XPath class reference: path="/api/package[@name='com.amazon.identity.auth.device']/class[@name='RequestManager']"
    [global::Android.Runtime.Register("com/amazon/identity/auth/device/RequestManager", DoNotGenerateAcw = true)]
    public sealed class RequestManager : global::Java.Lang.Object
    {

        // Metadata.xml XPath field reference: path="/api/package[@name='com.amazon.identity.auth.device']/class[@name='RequestManager']/field[@name='REQUEST_ID_FIELD']"
        [global::Android.Runtime.Register("REQUEST_ID_FIELD")]
        public const string RequestIdField = (string)"clientRequestId";
        // Metadata.xml XPath field reference: path="/api/package[@name='com.amazon.identity.auth.device']/class[@name='RequestManager']/field[@name='STATE_PARAMETER_NAME']"
        [global::Android.Runtime.Register("STATE_PARAMETER_NAME")]
        public const string StateParameterName = (string)"state";

        /// <summary>
        /// Shared by all RequestManager instances, this holds the Java class lookup and resolves
        /// methods by their "name.signature" keys; each key string below must match the Java method
        /// exactly or the lookup fails when the call is made.
        /// </summary>
        internal static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/RequestManager", typeof (RequestManager));

        /// <summary>
        /// Raw JNI handle of the Java class, read from the shared member table; "new" hides the
        /// base class member of the same name.
        /// </summary>
        internal static new IntPtr class_ref {
            get {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        /// <summary>
        /// Hands the base Java object this class's member table, so base calls resolve against the
        /// RequestManager Java class.
        /// </summary>
        public override global::Java.Interop.JniPeerMembers JniPeerMembers {
            get { return _members; }
        }

        /// <summary>
        /// Report this class's Java class and managed type to the base Java.Lang.Object.
        /// </summary>
        protected override IntPtr ThresholdClass {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        protected override global::System.Type ThresholdType {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Wraps an existing Java object rather than creating one; transfer says whether this
        /// wrapper takes over the given reference.
        /// </summary>
        internal RequestManager (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

        // Metadata.xml XPath constructor reference: path="/api/package[@name='com.amazon.identity.auth.device']/class[@name='RequestManager']/constructor[@name='RequestManager' and count(parameter)=1 and parameter[1][@type='com.amazon.identity.auth.device.ExternalBrowserManager']]"
        [Register (".ctor", "(Lcom/amazon/identity/auth/device/ExternalBrowserManager;)V", "")]
        public unsafe RequestManager (global::Com.Amazon.Identity.Auth.Device.ExternalBrowserManager externalBrowserManager) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // A handle that is already set means the Java peer exists, so creating a second Java
            // object is skipped.
            if (Handle != IntPtr.Zero)
                return;

            // JNI arguments go in a stack buffer, and a null managed argument is passed as a zero
            // handle, which Java sees as null.
            JniArgumentValue* __args = stackalloc JniArgumentValue [1];
            __args [0] = new JniArgumentValue ((externalBrowserManager == null) ? IntPtr.Zero : ((global::Java.Lang.Object) externalBrowserManager).Handle);
            // StartCreateInstance allocates the Java object for the runtime type, which may be a
            // subclass, and FinishCreateInstance runs the Java constructor; the handle is set
            // between the two so the wrapper already owns the local reference when the constructor
            // runs.
            var __r = _members.InstanceMethods.StartCreateInstance ("(Lcom/amazon/identity/auth/device/ExternalBrowserManager;)V", GetType (), __args);
            SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
            _members.InstanceMethods.FinishCreateInstance ("(Lcom/amazon/identity/auth/device/ExternalBrowserManager;)V", this, __args);
            // Keeps the managed browser manager reachable until the Java constructor has returned,
            // so its handle stays valid during the call.
            GC.KeepAlive (externalBrowserManager);
        }

        /// <summary>
        /// Reads and writes a process-wide instance stored on the Java side through the static
        /// getInstance and setInstance, so a value set here is what later gets return.
        /// </summary>
        public static unsafe global::Com.Amazon.Identity.Auth.Device.RequestManager Instance {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device']/class[@name='RequestManager']/method[@name='getInstance' and count(parameter)=0]"
            [Register ("getInstance", "()Lcom/amazon/identity/auth/device/RequestManager;", "")]
            get {
                // TransferLocalRef gives the returned local reference to the wrapper that
                // GetObject finds or creates, so no separate delete is needed.
                return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.RequestManager> (_members.StaticMethods.InvokeObjectMethod ("getInstance.()Lcom/amazon/identity/auth/device/RequestManager;", null).Handle, JniHandleOwnership.TransferLocalRef);
            }
            // Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device']/class[@name='RequestManager']/method[@name='setInstance' and count(parameter)=1 and parameter[1][@type='com.amazon.identity.auth.device.RequestManager']]"
            [Register ("setInstance", "(Lcom/amazon/identity/auth/device/RequestManager;)V", "")]
            set {
                // Passes the new instance as a JNI argument, or a zero handle when value is null.
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue ((value == null) ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
                _members.StaticMethods.InvokeVoidMethod ("setInstance.(Lcom/amazon/identity/auth/device/RequestManager;)V", __args);
                GC.KeepAlive (value);
            }
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device']/class[@name='RequestManager']/method[@name='executeRequest' and count(parameter)=2 and parameter[1][@type='com.amazon.identity.auth.device.AbstractRequest'] and parameter[2][@type='android.content.Context']]"
        [Register ("executeRequest", "(Lcom/amazon/identity/auth/device/AbstractRequest;Landroid/content/Context;)V", "")]
        public unsafe void ExecuteRequest (global::Com.Amazon.Identity.Auth.Device.AbstractRequest request, global::Android.Content.Context context)
        {
            // Hands the request and context to the Java object's own executeRequest; both
            // references stay reachable until the call returns.
            JniArgumentValue* __args = stackalloc JniArgumentValue [2];
            __args [0] = new JniArgumentValue ((request == null) ? IntPtr.Zero : request.Handle);
            __args [1] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
            // Dispatches virtually on the Java object, so whatever Java class backs this instance
            // supplies the behavior.
            _members.InstanceMethods.InvokeAbstractVoidMethod ("executeRequest.(Lcom/amazon/identity/auth/device/AbstractRequest;Landroid/content/Context;)V", this, __args);
            GC.KeepAlive (request);
            GC.KeepAlive (context);
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device']/class[@name='RequestManager']/method[@name='getRequestContextForRequest' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
        [Register ("getRequestContextForRequest", "(Ljava/lang/String;)Lcom/amazon/identity/auth/device/api/workflow/RequestContext;", "")]
        public unsafe global::Com.Amazon.Identity.Auth.Device.Api.Workflow.RequestContext GetRequestContextForRequest (string requestId)
        {
            // Turns the managed id into a Java string local reference, which the finally block
            // deletes even if the call throws.
            IntPtr native_requestId = JNIEnv.NewString (requestId);
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (native_requestId);
                var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod ("getRequestContextForRequest.(Ljava/lang/String;)Lcom/amazon/identity/auth/device/api/workflow/RequestContext;", this, __args);
                // Wraps the returned RequestContext and takes ownership of its local reference.
                return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Api.Workflow.RequestContext> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
                JNIEnv.DeleteLocalRef (native_requestId);
            }
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device']/class[@name='RequestManager']/method[@name='getRequestIdFromResponseUri' and count(parameter)=1 and parameter[1][@type='android.net.Uri']]"
        [Register ("getRequestIdFromResponseUri", "(Landroid/net/Uri;)Ljava/lang/String;", "")]
        public static unsafe string GetRequestIdFromResponseUri (global::Android.Net.Uri uri)
        {
            // Static call that reads a request id out of a response URI with no RequestManager
            // instance needed.
            JniArgumentValue* __args = stackalloc JniArgumentValue [1];
            __args [0] = new JniArgumentValue ((uri == null) ? IntPtr.Zero : ((global::Java.Lang.Object) uri).Handle);
            // GetString copies the Java string into a managed string and, because of
            // TransferLocalRef, releases the returned local reference.
            var __rsval = JNIEnv.GetString (_members.StaticMethods.InvokeObjectMethod ("getRequestIdFromResponseUri.(Landroid/net/Uri;)Ljava/lang/String;", __args).Handle, JniHandleOwnership.TransferLocalRef);
            GC.KeepAlive (uri);
            return __rsval;
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device']/class[@name='RequestManager']/method[@name='handleResponse' and count(parameter)=2 and parameter[1][@type='android.net.Uri'] and parameter[2][@type='android.content.Context']]"
        [Register ("handleResponse", "(Landroid/net/Uri;Landroid/content/Context;)Z", "")]
        public unsafe bool HandleResponse (global::Android.Net.Uri uri, global::Android.Content.Context context)
        {
            // Two-argument form that passes the URI and context to Java and returns Java's boolean
            // result unchanged.
            JniArgumentValue* __args = stackalloc JniArgumentValue [2];
            __args [0] = new JniArgumentValue ((uri == null) ? IntPtr.Zero : ((global::Java.Lang.Object) uri).Handle);
            __args [1] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
            var __rval = _members.InstanceMethods.InvokeAbstractBooleanMethod ("handleResponse.(Landroid/net/Uri;Landroid/content/Context;)Z", this, __args);
            GC.KeepAlive (uri);
            GC.KeepAlive (context);
            return __rval;
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device']/class[@name='RequestManager']/method[@name='handleResponse' and count(parameter)=3 and parameter[1][@type='android.net.Uri'] and parameter[2][@type='android.content.Context'] and parameter[3][@type='com.amazon.identity.auth.device.api.workflow.RequestContext']]"
        [Register ("handleResponse", "(Landroid/net/Uri;Landroid/content/Context;Lcom/amazon/identity/auth/device/api/workflow/RequestContext;)Z", "")]
        public unsafe bool HandleResponse (global::Android.Net.Uri uri, global::Android.Content.Context context, global::Com.Amazon.Identity.Auth.Device.Api.Workflow.RequestContext requestContext)
        {
            // Overload that also passes an explicit RequestContext, letting the caller supply the
            // context itself instead of leaving the Java side to find one.
            JniArgumentValue* __args = stackalloc JniArgumentValue [3];
            __args [0] = new JniArgumentValue ((uri == null) ? IntPtr.Zero : ((global::Java.Lang.Object) uri).Handle);
            __args [1] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
            __args [2] = new JniArgumentValue ((requestContext == null) ? IntPtr.Zero : requestContext.Handle);
            var __rval = _members.InstanceMethods.InvokeAbstractBooleanMethod ("handleResponse.(Landroid/net/Uri;Landroid/content/Context;Lcom/amazon/identity/auth/device/api/workflow/RequestContext;)Z", this, __args);
            // All three arguments are kept alive until after the Java call, because only their raw
            // handles were put in the argument buffer.
            GC.KeepAlive (uri);
            GC.KeepAlive (context);
            GC.KeepAlive (requestContext);
            return __rval;
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device']/class[@name='RequestManager']/method[@name='isInteractiveRequest' and count(parameter)=1 and parameter[1][@type='android.net.Uri']]"
        [Register ("isInteractiveRequest", "(Landroid/net/Uri;)Z", "")]
        public static unsafe bool IsInteractiveRequest (global::Android.Net.Uri uri)
        {
            // Static check on a URI; like the others, a null URI reaches Java as null.
            JniArgumentValue* __args = stackalloc JniArgumentValue [1];
            __args [0] = new JniArgumentValue ((uri == null) ? IntPtr.Zero : ((global::Java.Lang.Object) uri).Handle);
            var __rval = _members.StaticMethods.InvokeBooleanMethod ("isInteractiveRequest.(Landroid/net/Uri;)Z", __args);
            GC.KeepAlive (uri);
            return __rval;
        }

    }
    // Metadata.xml XPath class reference: path="/api/package[@name='com.amazon.identity.auth.device']/class[@name='CompatibilityUtil']"
    [global::Android.Runtime.Register("com/amazon/identity/auth/device/CompatibilityUtil", DoNotGenerateAcw = true)]
    public sealed class CompatibilityUtil : global::Java.Lang.Object
    {

        /// <summary>
        /// Member table for the CompatibilityUtil Java class, used only by its one static method
        /// here.
        /// </summary>
        internal static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/CompatibilityUtil", typeof (CompatibilityUtil));

        /// <summary>
        /// Class handle and peer overrides work the same way as in RequestManager, but against
        /// CompatibilityUtil's member table.
        /// </summary>
        internal static new IntPtr class_ref {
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
        /// Only used to wrap an existing Java object; no public constructor is exposed.
        /// </summary>
        internal CompatibilityUtil (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

        // Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device']/class[@name='CompatibilityUtil']/method[@name='assertCorrectManifestIntegration' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
        [Register ("assertCorrectManifestIntegration", "(Landroid/content/Context;)V", "")]
        public static unsafe void AssertCorrectManifestIntegration (global::Android.Content.Context context)
        {
            // Passes the app context to the Java-side manifest check, which returns nothing and
            // reports problems only from the Java side.
            JniArgumentValue* __args = stackalloc JniArgumentValue [1];
            __args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
            _members.StaticMethods.InvokeVoidMethod ("assertCorrectManifestIntegration.(Landroid/content/Context;)V", __args);
            GC.KeepAlive (context);
        }

    }
    // Metadata.xml XPath class reference: path="/api/package[@name='com.amazon.identity.auth.device']/class[@name='ExternalBrowserManager']"
    [global::Android.Runtime.Register("com/amazon/identity/auth/device/ExternalBrowserManager", DoNotGenerateAcw = true)]
    public class ExternalBrowserManager : global::Java.Lang.Object
    {

        /// <summary>
        /// Member table for ExternalBrowserManager, which is not sealed so C# subclasses can
        /// override OpenUrl.
        /// </summary>
        internal static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/ExternalBrowserManager", typeof (ExternalBrowserManager));

        /// <summary>
        /// Class handle and peer overrides follow the same pattern as RequestManager, using this
        /// class's own member table.
        /// </summary>
        internal static new IntPtr class_ref {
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
        /// Protected so subclasses can wrap an existing Java object.
        /// </summary>
        protected ExternalBrowserManager (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

        // Metadata.xml XPath constructor reference: path="/api/package[@name='com.amazon.identity.auth.device']/class[@name='ExternalBrowserManager']/constructor[@name='ExternalBrowserManager' and count(parameter)=0]"
        [Register (".ctor", "()V", "")]
        public unsafe ExternalBrowserManager () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // If the peer already exists, no new Java object is created.
            if (Handle != IntPtr.Zero)
                return;

            // The no-argument Java constructor needs no argument buffer, so null is passed at both
            // the start and finish steps.
            var __r = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
            SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
            _members.InstanceMethods.FinishCreateInstance ("()V", this, null);
        }

        /// <summary>
        /// Cached delegate for the Java-to-managed openUrl callback, created on first use.
        /// </summary>
        static Delegate cb_openUrl_Lcom_amazon_identity_auth_device_AbstractRequest_Ljava_lang_String_Landroid_content_Context_;
#pragma warning disable 0169
        /// <summary>
        /// The Register attribute on OpenUrl names this method, and the runtime calls it to get the
        /// native callback it binds to the Java openUrl.
        /// </summary>
        static Delegate GetOpenUrl_Lcom_amazon_identity_auth_device_AbstractRequest_Ljava_lang_String_Landroid_content_Context_Handler ()
        {
            if (cb_openUrl_Lcom_amazon_identity_auth_device_AbstractRequest_Ljava_lang_String_Landroid_content_Context_ == null)
                cb_openUrl_Lcom_amazon_identity_auth_device_AbstractRequest_Ljava_lang_String_Landroid_content_Context_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_OpenUrl_Lcom_amazon_identity_auth_device_AbstractRequest_Ljava_lang_String_Landroid_content_Context_);
            return cb_openUrl_Lcom_amazon_identity_auth_device_AbstractRequest_Ljava_lang_String_Landroid_content_Context_;
        }

        /// <summary>
        /// Entry point when Java calls openUrl on a managed peer; the incoming references belong to
        /// the JNI call, hence DoNotTransfer on every lookup.
        /// </summary>
        static void n_OpenUrl_Lcom_amazon_identity_auth_device_AbstractRequest_Ljava_lang_String_Landroid_content_Context_ (IntPtr jnienv, IntPtr native__this, IntPtr native_request, IntPtr native_url, IntPtr native_context)
        {
            global::Com.Amazon.Identity.Auth.Device.ExternalBrowserManager __this = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.ExternalBrowserManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::Com.Amazon.Identity.Auth.Device.AbstractRequest request = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.AbstractRequest> (native_request, JniHandleOwnership.DoNotTransfer);
            string url = JNIEnv.GetString (native_url, JniHandleOwnership.DoNotTransfer);
            global::Android.Content.Context context = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_context, JniHandleOwnership.DoNotTransfer);
            // Calls the virtual OpenUrl, so a C# override runs when Java invokes openUrl.
            __this.OpenUrl (request, url, context);
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device']/class[@name='ExternalBrowserManager']/method[@name='openUrl' and count(parameter)=3 and parameter[1][@type='com.amazon.identity.auth.device.AbstractRequest'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='android.content.Context']]"
        [Register ("openUrl", "(Lcom/amazon/identity/auth/device/AbstractRequest;Ljava/lang/String;Landroid/content/Context;)V", "GetOpenUrl_Lcom_amazon_identity_auth_device_AbstractRequest_Ljava_lang_String_Landroid_content_Context_Handler")]
        public virtual unsafe void OpenUrl (global::Com.Amazon.Identity.Auth.Device.AbstractRequest request, string url, global::Android.Content.Context context)
        {
            // Converts the URL to a Java string, and the finally block deletes that local
            // reference whether or not the call succeeds.
            IntPtr native_url = JNIEnv.NewString (url);
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [3];
                __args [0] = new JniArgumentValue ((request == null) ? IntPtr.Zero : request.Handle);
                __args [1] = new JniArgumentValue (native_url);
                __args [2] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
                // InvokeVirtualVoidMethod makes a virtual call when this object is exactly
                // ExternalBrowserManager and a non-virtual one for subclasses, so an override that
                // calls base.OpenUrl reaches the Java implementation instead of looping back
                // through the callback.
                _members.InstanceMethods.InvokeVirtualVoidMethod ("openUrl.(Lcom/amazon/identity/auth/device/AbstractRequest;Ljava/lang/String;Landroid/content/Context;)V", this, __args);
            } finally {
                // Releases the URL string and keeps the request and context alive until the Java
                // call has finished.
                JNIEnv.DeleteLocalRef (native_url);
                GC.KeepAlive (request);
                GC.KeepAlive (context);
            }
        }

    }
}
