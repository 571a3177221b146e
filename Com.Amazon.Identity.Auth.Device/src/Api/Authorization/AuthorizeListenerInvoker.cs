/*
 * Wraps a Java AuthorizeListener that already exists on the Java side so managed code can call it.
 * Each of the three callbacks packs its one argument into a one-slot JNI argument buffer and calls
 * the matching Java method through the shared _members table. The class keeps no state of its own.
 * Every call is keyed by a method name plus a JNI signature string, and these must match the Java
 * declarations exactly.
 */
using System;
using Java.Interop;

namespace Com.Amazon.Identity.Auth.Device.Api.Authorization {
	[global::Android.Runtime.Register ("com/amazon/identity/auth/device/api/authorization/AuthorizeListener", DoNotGenerateAcw=true)]
	internal class AuthorizeListenerInvoker : global::Com.Amazon.Identity.Auth.Device.Api.Authorization.AuthorizeListener {

		/// <summary>
		/// Builds the wrapper around an existing JNI reference; transfer decides whether this
		/// wrapper takes ownership of that reference.
		/// </summary>
		public AuthorizeListenerInvoker (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (handle, transfer)
		{
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		[global::Android.Runtime.Register ("onCancel", "(Lcom/amazon/identity/auth/device/api/authorization/AuthCancellation;)V", "GetOnCancel_Lcom_amazon_identity_auth_device_api_authorization_AuthCancellation_Handler")]
		public override unsafe void OnCancel (global::Com.Amazon.Identity.Auth.Device.Api.Authorization.AuthCancellation p0)
		{
			// A stack buffer is enough because the JNI call finishes before the method returns. A
			// null argument is sent as a zero handle, which Java sees as null.
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			_members.InstanceMethods.InvokeAbstractVoidMethod ("onCancel.(Lcom/amazon/identity/auth/device/api/authorization/AuthCancellation;)V", this, __args);
			// Keeps p0 reachable until the Java call is done, so its handle, read above, is not
			// released while Java still uses it.
			GC.KeepAlive (p0);
		}

		[global::Android.Runtime.Register ("onError", "(Lcom/amazon/identity/auth/device/AuthError;)V", "GetOnError_Lcom_amazon_identity_auth_device_AuthError_Handler")]
		public override unsafe void OnError (global::Com.Amazon.Identity.Auth.Device.AuthError p0)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// AuthError crosses JNI through its Java Throwable peer, hence the Throwable cast
			// rather than Java.Lang.Object.
			__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Throwable) p0).Handle);
			_members.InstanceMethods.InvokeAbstractVoidMethod ("onError.(Lcom/amazon/identity/auth/device/AuthError;)V", this, __args);
			GC.KeepAlive (p0);
		}

		[global::Android.Runtime.Register ("onSuccess", "(Lcom/amazon/identity/auth/device/api/authorization/AuthorizeResult;)V", "GetOnSuccess_Lcom_amazon_identity_auth_device_api_authorization_AuthorizeResult_Handler")]
		public override unsafe void OnSuccess (global::Com.Amazon.Identity.Auth.Device.Api.Authorization.AuthorizeResult p0)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			_members.InstanceMethods.InvokeAbstractVoidMethod ("onSuccess.(Lcom/amazon/identity/auth/device/api/authorization/AuthorizeResult;)V", this, __args);
			GC.KeepAlive (p0);
		}

		/// <summary>
		/// One member table for the Java class. It caches the class reference and the method IDs
		/// resolved from the "name.signature" keys above, so lookups are not repeated on every
		/// call.
		/// </summary>
		internal static readonly Java.Interop.JniPeerMembers _members = new Android.Runtime.XAPeerMembers ("com/amazon/identity/auth/device/api/authorization/AuthorizeListener", typeof (AuthorizeListenerInvoker));

	}
}
