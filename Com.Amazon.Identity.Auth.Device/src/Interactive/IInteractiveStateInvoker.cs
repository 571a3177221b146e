/*
 * Lets managed code call a Java object that implements the InteractiveState interface, and routes
 * Java calls on managed implementations back into IInteractiveState. Construction validates the
 * handle against the interface class and keeps a global reference to the object's concrete class.
 * OnRequestStart and ProcessPendingResponses each resolve their Java method on that class on first
 * use and cache the ID in an instance field. Each passes its single argument as a raw handle. The
 * static n_ methods do the reverse: they wrap the incoming JNI handles as managed objects and
 * forward to the interface method.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Amazon.Identity.Auth.Device.Interactive
{
	/// <java-name>
	/// com/amazon/identity/auth/device/interactive/InteractiveState
	/// </java-name>
	[global::Android.Runtime.Register ("com/amazon/identity/auth/device/interactive/InteractiveState", DoNotGenerateAcw=true)]
	internal class IInteractiveStateInvoker : global::Java.Lang.Object, IInteractiveState {
		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		IntPtr class_ref;

		public static new IInteractiveState GetObject (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IInteractiveState> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			// Called from the base-constructor argument, so the check happens before the peer
			// takes the handle. A handle that is not an InteractiveState instance raises
			// InvalidCastException naming its real Java class.
			if (!global::Android.Runtime.JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new global::System.InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						global::Android.Runtime.JNIEnv.GetClassNameFromInstance (handle), "com.amazon.identity.auth.device.interactive.InteractiveState"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				global::Android.Runtime.JNIEnv.DeleteGlobalRef (this.class_ref);
			// Reset after the delete so that repeated Dispose calls skip it.
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IInteractiveStateInvoker (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass yields a local reference that is only valid for the current JNI
			// frame. It is copied to a global reference kept until Dispose, and the local one is
			// released at once.
			IntPtr local_ref = global::Android.Runtime.JNIEnv.GetObjectClass (Handle);
			this.class_ref = global::Android.Runtime.JNIEnv.NewGlobalRef (local_ref);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (local_ref);
		}

		static Delegate cb_onRequestStart_Lcom_amazon_identity_auth_device_interactive_InteractiveRequestRecord_;
		IntPtr id_onRequestStart_Lcom_amazon_identity_auth_device_interactive_InteractiveRequestRecord_;
#pragma warning disable 0169
		static Delegate GetOnRequestStart_Lcom_amazon_identity_auth_device_interactive_InteractiveRequestRecord_Handler ()
		{
			// The delegate is built on the first request and the same instance is returned every
			// time after that.
			if (cb_onRequestStart_Lcom_amazon_identity_auth_device_interactive_InteractiveRequestRecord_ == null)
				cb_onRequestStart_Lcom_amazon_identity_auth_device_interactive_InteractiveRequestRecord_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnRequestStart_Lcom_amazon_identity_auth_device_interactive_InteractiveRequestRecord_);
			return cb_onRequestStart_Lcom_amazon_identity_auth_device_interactive_InteractiveRequestRecord_;
		}

		static void n_OnRequestStart_Lcom_amazon_identity_auth_device_interactive_InteractiveRequestRecord_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			// Both handles belong to the incoming JNI call, so DoNotTransfer keeps the wrappers
			// from taking or freeing them.
			IInteractiveState __this = global::Java.Lang.Object.GetObject<IInteractiveState> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Amazon.Identity.Auth.Device.Interactive.InteractiveRequestRecord p0 = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Interactive.InteractiveRequestRecord> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnRequestStart (p0);
		}
#pragma warning restore 0169

		public unsafe void OnRequestStart (global::Com.Amazon.Identity.Auth.Device.Interactive.InteractiveRequestRecord p0)
		{
			// The method ID is resolved on the object's concrete class on the first call and
			// cached per instance. Zero marks it as not yet looked up.
			if (id_onRequestStart_Lcom_amazon_identity_auth_device_interactive_InteractiveRequestRecord_ == IntPtr.Zero)
				id_onRequestStart_Lcom_amazon_identity_auth_device_interactive_InteractiveRequestRecord_ = JNIEnv.GetMethodID (class_ref, "onRequestStart", "(Lcom/amazon/identity/auth/device/interactive/InteractiveRequestRecord;)V");
			JValue* __args = stackalloc JValue [1];
			// A null record is sent as a zero handle, which Java receives as null.
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			JNIEnv.CallVoidMethod  (Handle, id_onRequestStart_Lcom_amazon_identity_auth_device_interactive_InteractiveRequestRecord_, __args);
		}

		static Delegate cb_processPendingResponses_Lcom_amazon_identity_auth_device_api_workflow_RequestContext_;
		IntPtr id_processPendingResponses_Lcom_amazon_identity_auth_device_api_workflow_RequestContext_;
#pragma warning disable 0169
		static Delegate GetProcessPendingResponses_Lcom_amazon_identity_auth_device_api_workflow_RequestContext_Handler ()
		{
			// Same build-once caching as the OnRequestStart handler, here for the RequestContext
			// callback.
			if (cb_processPendingResponses_Lcom_amazon_identity_auth_device_api_workflow_RequestContext_ == null)
				cb_processPendingResponses_Lcom_amazon_identity_auth_device_api_workflow_RequestContext_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_ProcessPendingResponses_Lcom_amazon_identity_auth_device_api_workflow_RequestContext_);
			return cb_processPendingResponses_Lcom_amazon_identity_auth_device_api_workflow_RequestContext_;
		}

		static void n_ProcessPendingResponses_Lcom_amazon_identity_auth_device_api_workflow_RequestContext_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			// DoNotTransfer again, because the target and argument references are owned by the JNI
			// call.
			IInteractiveState __this = global::Java.Lang.Object.GetObject<IInteractiveState> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Amazon.Identity.Auth.Device.Api.Workflow.RequestContext p0 = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Api.Workflow.RequestContext> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.ProcessPendingResponses (p0);
		}
#pragma warning restore 0169

		public unsafe void ProcessPendingResponses (global::Com.Amazon.Identity.Auth.Device.Api.Workflow.RequestContext p0)
		{
			// Same lazy lookup as OnRequestStart, using the JNI signature that takes a
			// RequestContext and returns void.
			if (id_processPendingResponses_Lcom_amazon_identity_auth_device_api_workflow_RequestContext_ == IntPtr.Zero)
				id_processPendingResponses_Lcom_amazon_identity_auth_device_api_workflow_RequestContext_ = JNIEnv.GetMethodID (class_ref, "processPendingResponses", "(Lcom/amazon/identity/auth/device/api/workflow/RequestContext;)V");
			JValue* __args = stackalloc JValue [1];
			// Null maps to a zero handle, which Java receives as a null argument.
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			JNIEnv.CallVoidMethod  (Handle, id_processPendingResponses_Lcom_amazon_identity_auth_device_api_workflow_RequestContext_, __args);
		}

		internal static new readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/amazon/identity/auth/device/interactive/InteractiveState", typeof (IInteractiveStateInvoker));
	}
}
