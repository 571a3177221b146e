/*
 * Lets managed code receive code-pair callbacks from Java. Subclasses of the abstract
 * CodePairListener override OnError and OnSuccess. When Java calls those methods, the static n_
 * callbacks find the managed peer and forward the call to the overrides. Each Register attribute
 * ties a Java method to a Get…Handler factory, which builds the callback delegate once and caches
 * it in a static field. CodePairListenerInvoker works in the opposite direction: it wraps a Java
 * listener that has no managed subclass, so managed calls to OnError and OnSuccess go back into
 * Java. The untyped IListener members cast their argument and hand it to the typed methods.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Amazon.Identity.Auth.Device.Api.Authorization {
	[global::Android.Runtime.Register ("com/amazon/identity/auth/device/api/authorization/CodePairListener", DoNotGenerateAcw=true)]
	public abstract class CodePairListener : global::Java.Lang.Object, global::Com.Amazon.Identity.Auth.Device.Api.IListener {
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
		/// Used when wrapping an existing Java object; transfer decides whether this instance takes
		/// over that reference.
		/// </summary>
		protected CodePairListener (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe CodePairListener () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A handle that is already present means the Java object exists, so construction stops
			// here instead of creating a second one.
			if (Handle != IntPtr.Zero)
				return;

			JniObjectReference o;
			// StartCreateInstance allocates a Java object for the runtime type. Because it uses
			// GetType(), a subclass gets its own Java class. SetHandle then binds that object to
			// this instance, and only after that does FinishCreateInstance run the Java
			// no-argument constructor. This order means the Java object is already tied to this
			// managed instance while its constructor runs.
			o = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			SetHandle (o.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		/// <summary>
		/// Static, so one delegate serves every CodePairListener instance and subclass.
		/// </summary>
		static Delegate cb_onError_Lcom_amazon_identity_auth_device_CodePairError_;
#pragma warning disable 0169
		static Delegate GetOnError_Lcom_amazon_identity_auth_device_CodePairError_Handler ()
		{
			// Builds the delegate on the first request only. JNINativeWrapper wraps it so that an
			// exception thrown by a managed override is handled at the JNI boundary instead of
			// unwinding into Java frames.
			if (cb_onError_Lcom_amazon_identity_auth_device_CodePairError_ == null)
				cb_onError_Lcom_amazon_identity_auth_device_CodePairError_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnError_Lcom_amazon_identity_auth_device_CodePairError_);
			return cb_onError_Lcom_amazon_identity_auth_device_CodePairError_;
		}

		/// <summary>
		/// Java enters here for onError. The method resolves native__this to the existing managed
		/// subclass instance and converts the error argument. Both use DoNotTransfer because these
		/// references belong to the JNI call. It then dispatches to the abstract override.
		/// </summary>
		static void n_OnError_Lcom_amazon_identity_auth_device_CodePairError_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Amazon.Identity.Auth.Device.Api.Authorization.CodePairListener __this = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Api.Authorization.CodePairListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Amazon.Identity.Auth.Device.CodePairError p0 = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.CodePairError> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnError (p0);
		}
#pragma warning restore 0169

		static Delegate cb_onSuccess_Lcom_amazon_identity_auth_device_api_authorization_CodePairResult_;
#pragma warning disable 0169
		static Delegate GetOnSuccess_Lcom_amazon_identity_auth_device_api_authorization_CodePairResult_Handler ()
		{
			if (cb_onSuccess_Lcom_amazon_identity_auth_device_api_authorization_CodePairResult_ == null)
				cb_onSuccess_Lcom_amazon_identity_auth_device_api_authorization_CodePairResult_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnSuccess_Lcom_amazon_identity_auth_device_api_authorization_CodePairResult_);
			return cb_onSuccess_Lcom_amazon_identity_auth_device_api_authorization_CodePairResult_;
		}

		/// <summary>
		/// Same path as the error callback, but it converts the argument to a CodePairResult and
		/// calls OnSuccess.
		/// </summary>
		static void n_OnSuccess_Lcom_amazon_identity_auth_device_api_authorization_CodePairResult_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Amazon.Identity.Auth.Device.Api.Authorization.CodePairListener __this = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Api.Authorization.CodePairListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Amazon.Identity.Auth.Device.Api.Authorization.CodePairResult p0 = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Api.Authorization.CodePairResult> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnSuccess (p0);
		}
#pragma warning restore 0169

		[global::Android.Runtime.Register ("onError", "(Lcom/amazon/identity/auth/device/CodePairError;)V", "GetOnError_Lcom_amazon_identity_auth_device_CodePairError_Handler")]
		public abstract void OnError (global::Com.Amazon.Identity.Auth.Device.CodePairError p0);

		[global::Android.Runtime.Register ("onSuccess", "(Lcom/amazon/identity/auth/device/api/authorization/CodePairResult;)V", "GetOnSuccess_Lcom_amazon_identity_auth_device_api_authorization_CodePairResult_Handler")]
		public abstract void OnSuccess (global::Com.Amazon.Identity.Auth.Device.Api.Authorization.CodePairResult p0);

		/// <summary>
		/// The untyped IListener callbacks JavaCast their argument to the expected Java type before
		/// forwarding. An object of an unrelated Java class therefore fails at the cast, not inside
		/// the override.
		/// </summary>
		void global::Com.Amazon.Identity.Auth.Device.Api.IListener.OnError (global::Java.Lang.Object p0)
		{
			OnError (global::Java.Interop.JavaObjectExtensions.JavaCast<global::Com.Amazon.Identity.Auth.Device.CodePairError> (p0));
		}

		void global::Com.Amazon.Identity.Auth.Device.Api.IListener.OnSuccess (global::Java.Lang.Object p0)
		{
			OnSuccess (global::Java.Interop.JavaObjectExtensions.JavaCast<global::Com.Amazon.Identity.Auth.Device.Api.Authorization.CodePairResult> (p0));
		}
		internal static readonly Java.Interop.JniPeerMembers _members = new Android.Runtime.XAPeerMembers ("com/amazon/identity/auth/device/api/authorization/CodePairListener", typeof (CodePairListener));

	}

	[global::Android.Runtime.Register ("com/amazon/identity/auth/device/api/authorization/CodePairListener", DoNotGenerateAcw=true)]
	internal class CodePairListenerInvoker : global::Com.Amazon.Identity.Auth.Device.Api.Authorization.CodePairListener {

		public CodePairListenerInvoker (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (handle, transfer)
		{
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		[global::Android.Runtime.Register ("onError", "(Lcom/amazon/identity/auth/device/CodePairError;)V", "GetOnError_Lcom_amazon_identity_auth_device_CodePairError_Handler")]
		public override unsafe void OnError (global::Com.Amazon.Identity.Auth.Device.CodePairError p0)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// CodePairError is passed through its Throwable handle, while CodePairResult below
			// uses Handle directly. In both cases a null argument becomes Java null.
			__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Throwable) p0).Handle);
			// The call dispatches virtually, so the Java object's own onError implementation runs.
			_members.InstanceMethods.InvokeAbstractVoidMethod ("onError.(Lcom/amazon/identity/auth/device/CodePairError;)V", this, __args);
			GC.KeepAlive (p0);
		}

		[global::Android.Runtime.Register ("onSuccess", "(Lcom/amazon/identity/auth/device/api/authorization/CodePairResult;)V", "GetOnSuccess_Lcom_amazon_identity_auth_device_api_authorization_CodePairResult_Handler")]
		public override unsafe void OnSuccess (global::Com.Amazon.Identity.Auth.Device.Api.Authorization.CodePairResult p0)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : p0.Handle);
			_members.InstanceMethods.InvokeAbstractVoidMethod ("onSuccess.(Lcom/amazon/identity/auth/device/api/authorization/CodePairResult;)V", this, __args);
			GC.KeepAlive (p0);
		}

		/// <summary>
		/// A separate table bound to the invoker type, although it names the same Java class as the
		/// listener's table.
		/// </summary>
		internal static readonly Java.Interop.JniPeerMembers _members = new Android.Runtime.XAPeerMembers ("com/amazon/identity/auth/device/api/authorization/CodePairListener", typeof (CodePairListenerInvoker));

	}
}
