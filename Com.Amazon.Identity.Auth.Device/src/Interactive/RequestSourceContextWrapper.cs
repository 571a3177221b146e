/*
 * Binds the Java RequestSourceContextWrapper class, a request source built around an Android
 * Context, so managed code can create and call it. Each Java member has three parts. A virtual
 * property or method calls Java through _members using a name-plus-signature key. A static n_
 * callback lets Java reach the managed member. A cached delegate getter is named in the Register
 * attribute as the connector for that callback. Because the members are virtual, a managed
 * subclass can override them, and Java calls reach those overrides through the n_ callbacks. The
 * constructor must create the Java object before any member is used.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Amazon.Identity.Auth.Device.Interactive
{
	/// <java-name>
	/// com/amazon/identity/auth/device/interactive/RequestSourceContextWrapper
	/// </java-name>
	[global::Android.Runtime.Register ("com/amazon/identity/auth/device/interactive/RequestSourceContextWrapper", DoNotGenerateAcw=true)]
	public class RequestSourceContextWrapper : global::Java.Lang.Object, global::Com.Amazon.Identity.Auth.Device.Interactive.IRequestSource {
		/// <summary>
		/// Handle of the Java class as resolved by _members. Unlike the invoker types, this class
		/// uses its declared class, not the object's runtime class.
		/// </summary>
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
		/// Used when the runtime wraps a Java object that already exists. The transfer value says
		/// whether this peer takes ownership of the reference.
		/// </summary>
		protected RequestSourceContextWrapper (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.amazon.identity.auth.device.interactive']/class[@name='RequestSourceContextWrapper']/constructor[@name='RequestSourceContextWrapper' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
		[global::Android.Runtime.RegisterAttribute (".ctor", "(Landroid/content/Context;)V", "")]
		public unsafe RequestSourceContextWrapper (global::Android.Content.Context context) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero handle here means the Java object already exists, such as when the runtime
			// builds a managed peer for an object Java created. In that case no second Java object
			// is made.
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
			// The runtime type decides which Java class is instantiated, so a managed subclass
			// gets its own Java counterpart. SetHandle between the two calls binds this peer to
			// the new local reference before FinishCreateInstance runs.
			var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;)V", ((object) this).GetType (), __args);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;)V", this, __args);
			// Keeps the context's managed wrapper reachable until the JNI calls finish, so its
			// handle cannot be released during construction.
			GC.KeepAlive (context);
		}

		static Delegate cb_getBackingObject;
#pragma warning disable 0169
		/// <summary>
		/// Connector named in the Register attribute of BackingObject. The delegate is created once
		/// and cached in the static field.
		/// </summary>
		static Delegate GetGetBackingObjectHandler ()
		{
			if (cb_getBackingObject == null)
				cb_getBackingObject = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetBackingObject);
			return cb_getBackingObject;
		}

		static IntPtr n_GetBackingObject (IntPtr jnienv, IntPtr native__this)
		{
			// Resolves the managed peer for the calling Java object without taking ownership of
			// the handle. It then returns the property's value to Java as a new local reference.
			global::Com.Amazon.Identity.Auth.Device.Interactive.RequestSourceContextWrapper __this = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Interactive.RequestSourceContextWrapper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.BackingObject);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.interactive']/class[@name='RequestSourceContextWrapper']/method[@name='getBackingObject' and count(parameter)=0]"
		public virtual unsafe global::Java.Lang.Object BackingObject {
			[global::Android.Runtime.Register ("getBackingObject", "()Ljava/lang/Object;", "GetGetBackingObjectHandler")]
			get {
				// The key combines the Java method name with its JNI signature; _members uses it
				// to find and cache the method ID.
				const string __id = "getBackingObject.()Ljava/lang/Object;";
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// TransferLocalRef hands the returned local reference to the wrapper. A null Java
				// result gives a null managed value.
				return global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_getContext;
#pragma warning disable 0169
		static Delegate GetGetContextHandler ()
		{
			// Connector for the Context getter, built once and cached like the others.
			if (cb_getContext == null)
				cb_getContext = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetContext);
			return cb_getContext;
		}

		static IntPtr n_GetContext (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Amazon.Identity.Auth.Device.Interactive.RequestSourceContextWrapper __this = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Interactive.RequestSourceContextWrapper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.Context);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.interactive']/class[@name='RequestSourceContextWrapper']/method[@name='getContext' and count(parameter)=0]"
		public virtual unsafe global::Android.Content.Context Context {
			[global::Android.Runtime.Register ("getContext", "()Landroid/content/Context;", "GetGetContextHandler")]
			get {
				const string __id = "getContext.()Landroid/content/Context;";
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// Same pattern as BackingObject, but the result is wrapped as an Android Context.
				return global::Java.Lang.Object.GetObject<global::Android.Content.Context> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_getInteractiveState;
#pragma warning disable 0169
		static Delegate GetGetInteractiveStateHandler ()
		{
			if (cb_getInteractiveState == null)
				cb_getInteractiveState = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetInteractiveState);
			return cb_getInteractiveState;
		}

		static IntPtr n_GetInteractiveState (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Amazon.Identity.Auth.Device.Interactive.RequestSourceContextWrapper __this = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Interactive.RequestSourceContextWrapper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Converts the managed IInteractiveState back into a local JNI reference for the Java
			// caller.
			return JNIEnv.ToLocalJniHandle (__this.InteractiveState);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.interactive']/class[@name='RequestSourceContextWrapper']/method[@name='getInteractiveState' and count(parameter)=0]"
		public virtual unsafe global::Com.Amazon.Identity.Auth.Device.Interactive.IInteractiveState InteractiveState {
			[global::Android.Runtime.Register ("getInteractiveState", "()Lcom/amazon/identity/auth/device/interactive/InteractiveState;", "GetGetInteractiveStateHandler")]
			get {
				const string __id = "getInteractiveState.()Lcom/amazon/identity/auth/device/interactive/InteractiveState;";
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// The result is typed as the interface, so a Java object with no managed peer
				// comes back wrapped in IInteractiveStateInvoker.
				return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Interactive.IInteractiveState> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_isHookNeededOnUIResume;
#pragma warning disable 0169
		static Delegate GetIsHookNeededOnUIResumeHandler ()
		{
			if (cb_isHookNeededOnUIResume == null)
				cb_isHookNeededOnUIResume = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsHookNeededOnUIResume);
			return cb_isHookNeededOnUIResume;
		}

		static bool n_IsHookNeededOnUIResume (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Amazon.Identity.Auth.Device.Interactive.RequestSourceContextWrapper __this = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Interactive.RequestSourceContextWrapper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// A boolean crosses JNI by value, so no reference is created or freed on this path.
			return __this.IsHookNeededOnUIResume;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.interactive']/class[@name='RequestSourceContextWrapper']/method[@name='isHookNeededOnUIResume' and count(parameter)=0]"
		public virtual unsafe bool IsHookNeededOnUIResume {
			[global::Android.Runtime.Register ("isHookNeededOnUIResume", "()Z", "GetIsHookNeededOnUIResumeHandler")]
			get {
				const string __id = "isHookNeededOnUIResume.()Z";
				// The boolean variant returns the value directly, with no reference to manage.
				var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
				return __rm;
			}
		}

		static Delegate cb_onStartRequest_Lcom_amazon_identity_auth_device_interactive_InteractiveRequestRecord_;
#pragma warning disable 0169
		static Delegate GetOnStartRequest_Lcom_amazon_identity_auth_device_interactive_InteractiveRequestRecord_Handler ()
		{
			if (cb_onStartRequest_Lcom_amazon_identity_auth_device_interactive_InteractiveRequestRecord_ == null)
				cb_onStartRequest_Lcom_amazon_identity_auth_device_interactive_InteractiveRequestRecord_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnStartRequest_Lcom_amazon_identity_auth_device_interactive_InteractiveRequestRecord_);
			return cb_onStartRequest_Lcom_amazon_identity_auth_device_interactive_InteractiveRequestRecord_;
		}

		static void n_OnStartRequest_Lcom_amazon_identity_auth_device_interactive_InteractiveRequestRecord_ (IntPtr jnienv, IntPtr native__this, IntPtr native_request)
		{
			// The target and the request are borrowed JNI references, hence DoNotTransfer on both.
			global::Com.Amazon.Identity.Auth.Device.Interactive.RequestSourceContextWrapper __this = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Interactive.RequestSourceContextWrapper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Amazon.Identity.Auth.Device.Interactive.InteractiveRequestRecord request = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Interactive.InteractiveRequestRecord> (native_request, JniHandleOwnership.DoNotTransfer);
			__this.OnStartRequest (request);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.interactive']/class[@name='RequestSourceContextWrapper']/method[@name='onStartRequest' and count(parameter)=1 and parameter[1][@type='com.amazon.identity.auth.device.interactive.InteractiveRequestRecord']]"
		[global::Android.Runtime.Register ("onStartRequest", "(Lcom/amazon/identity/auth/device/interactive/InteractiveRequestRecord;)V", "GetOnStartRequest_Lcom_amazon_identity_auth_device_interactive_InteractiveRequestRecord_Handler")]
		public virtual unsafe void OnStartRequest (global::Com.Amazon.Identity.Auth.Device.Interactive.InteractiveRequestRecord request)
		{
			const string __id = "onStartRequest.(Lcom/amazon/identity/auth/device/interactive/InteractiveRequestRecord;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A null request is passed as a zero handle, which reaches Java as null.
			__args [0] = new JniArgumentValue ((request == null) ? IntPtr.Zero : ((global::Java.Lang.Object) request).Handle);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			// Keeps the request's wrapper alive until the Java call returns, so its handle stays
			// valid during the call.
			GC.KeepAlive (request);
		}

		/// <summary>
		/// Pairs the Java class name with the managed type. The constructor and each member above
		/// resolve their Java methods through it.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/interactive/RequestSourceContextWrapper", typeof (RequestSourceContextWrapper));
	}
}
