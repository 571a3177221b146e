/*
 * Exposes a Java request-source class to .NET by forwarding each property and method over JNI to
 * its Java counterpart. Every call goes through the shared static _members table and names its
 * Java method by a "name.signature" string. Java objects that come back are wrapped as managed
 * objects. Instances can only be built from an existing Java handle, since the one constructor is
 * internal.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Amazon.Identity.Auth.Device.Interactive
{
    // Metadata.xml XPath class reference: path="/api/package[@name='com.amazon.identity.auth.device.interactive']/class[@name='RequestSourceSupportFragmentWrapper']"
    [global::Android.Runtime.Register("com/amazon/identity/auth/device/interactive/RequestSourceSupportFragmentWrapper", DoNotGenerateAcw=true)]
    public sealed class RequestSourceSupportFragmentWrapper : global::Java.Lang.Object, global::Com.Amazon.Identity.Auth.Device.Interactive.IRequestSource
    {
        /// <summary>
        /// Reads the JNI class handle from the shared peer-members table; "new" hides the base
        /// class member of the same name.
        /// </summary>
        internal static new IntPtr class_ref {
            get {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        /// <summary>
        /// Binds the Java class name to this managed type. Every lookup below resolves its Java
        /// method through this table by exact "name.signature" text, so a typo there only fails at
        /// run time.
        /// </summary>
        internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/interactive/RequestSourceSupportFragmentWrapper", typeof (RequestSourceSupportFragmentWrapper));
        public override global::Java.Interop.JniPeerMembers JniPeerMembers {
            get { return _members; }
        }

        /// <summary>
        /// Both threshold members come from the same _members table, so they report this Java class
        /// and this managed type.
        /// </summary>
        protected override IntPtr ThresholdClass {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        protected override global::System.Type ThresholdType {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Wraps an existing Java reference; transfer says whether the new wrapper takes ownership
        /// of that handle.
        /// </summary>
        internal RequestSourceSupportFragmentWrapper (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        public unsafe global::Java.Lang.Object BackingObject {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.interactive']/class[@name='RequestSourceSupportFragmentWrapper']/method[@name='getBackingObject' and count(parameter)=0]"
            [Register ("getBackingObject", "()Ljava/lang/Object;", "")]
            get {
                // Makes a virtual JNI call, then GetObject with TransferLocalRef takes over the
                // returned local reference and wraps it, so the caller never frees the raw handle.
                return global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (_members.InstanceMethods.InvokeAbstractObjectMethod ("getBackingObject.()Ljava/lang/Object;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        public unsafe global::Android.Content.Context Context {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.interactive']/class[@name='RequestSourceSupportFragmentWrapper']/method[@name='getContext' and count(parameter)=0]"
            [Register ("getContext", "()Landroid/content/Context;", "")]
            get {
                return global::Java.Lang.Object.GetObject<global::Android.Content.Context> (_members.InstanceMethods.InvokeAbstractObjectMethod ("getContext.()Landroid/content/Context;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        public unsafe global::Com.Amazon.Identity.Auth.Device.Interactive.IInteractiveState InteractiveState {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.interactive']/class[@name='RequestSourceSupportFragmentWrapper']/method[@name='getInteractiveState' and count(parameter)=0]"
            [Register ("getInteractiveState", "()Lcom/amazon/identity/auth/device/interactive/InteractiveState;", "")]
            get {
                // The same wrapping pattern applies here, but the Java object is converted to the
                // managed interface type instead of a concrete class.
                return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Interactive.IInteractiveState> (_members.InstanceMethods.InvokeAbstractObjectMethod ("getInteractiveState.()Lcom/amazon/identity/auth/device/interactive/InteractiveState;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        public unsafe bool IsHookNeededOnUIResume {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.interactive']/class[@name='RequestSourceSupportFragmentWrapper']/method[@name='isHookNeededOnUIResume' and count(parameter)=0]"
            [Register ("isHookNeededOnUIResume", "()Z", "")]
            get {
                // A Java boolean maps straight to bool, so no handle conversion or ownership
                // transfer is needed.
                var __rm = _members.InstanceMethods.InvokeAbstractBooleanMethod ("isHookNeededOnUIResume.()Z", this, null);
                return __rm;
            }
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.interactive']/class[@name='RequestSourceSupportFragmentWrapper']/method[@name='onStartRequest' and count(parameter)=1 and parameter[1][@type='com.amazon.identity.auth.device.interactive.InteractiveRequestRecord']]"
        [Register ("onStartRequest", "(Lcom/amazon/identity/auth/device/interactive/InteractiveRequestRecord;)V", "")]
        public unsafe void OnStartRequest (global::Com.Amazon.Identity.Auth.Device.Interactive.InteractiveRequestRecord request)
        {
            const string __id = "onStartRequest.(Lcom/amazon/identity/auth/device/interactive/InteractiveRequestRecord;)V";
            // Allocates one argument slot on the stack, matching the single Java parameter.
            JniArgumentValue* __args = stackalloc JniArgumentValue [1];
            // A null request is sent as a null Java reference (IntPtr.Zero). Otherwise the request
            // is cast to Java.Lang.Object to get its JNI handle.
            __args [0] = new JniArgumentValue ((request == null) ? IntPtr.Zero : ((global::Java.Lang.Object) request).Handle);
            _members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
            // Keeps the request wrapper reachable until the Java call returns, so its handle is
            // not released while Java is still using it.
            global::System.GC.KeepAlive (request);
        }

    }
}
