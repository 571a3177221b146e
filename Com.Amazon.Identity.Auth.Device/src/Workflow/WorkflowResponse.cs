/*
 * Wraps a Java response object built from a Uri and exposes four read-only values from it: an
 * AuthError, two boolean flags and a JSONObject result. Each getter invokes the matching Java
 * getter through _members. Each property also has a connector and an n_ callback, so that Java
 * calls to that getter on a managed subclass reach the override. The getters take no arguments and
 * pass null as the argument pointer.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Amazon.Identity.Auth.Device.Workflow {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.amazon.identity.auth.device.workflow']/class[@name='WorkflowResponse']"
	[global::Android.Runtime.Register ("com/amazon/identity/auth/device/workflow/WorkflowResponse", DoNotGenerateAcw=true)]
	public class WorkflowResponse : global::Java.Lang.Object {
		/// <summary>
		/// Holds the Java class and getter IDs; every property below depends on these signature
		/// strings matching the Java methods.
		/// </summary>
		internal static readonly JniPeerMembers _members =  new XAPeerMembers ("com/amazon/identity/auth/device/workflow/WorkflowResponse", typeof (WorkflowResponse));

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
		/// Used to wrap an existing Java response without constructing a new one.
		/// </summary>
		protected WorkflowResponse (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.amazon.identity.auth.device.workflow']/class[@name='WorkflowResponse']/constructor[@name='WorkflowResponse' and count(parameter)=1 and parameter[1][@type='android.net.Uri']]"
		[Register (".ctor", "(Landroid/net/Uri;)V", "")]
		public unsafe WorkflowResponse (global::Android.Net.Uri uri) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// An existing handle means the Java object is already there, so no second instance is
			// created.
			if (Handle != IntPtr.Zero)
				return;

			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// The Uri is cast to Java.Lang.Object to reach its handle; a null Uri is passed to
			// Java as null.
			__args [0] = new JniArgumentValue (uri == null ? IntPtr.Zero : ((global::Java.Lang.Object) uri).Handle);
			var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/net/Uri;)V", GetType (), __args);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("(Landroid/net/Uri;)V", this, __args);
			// Keeps the Uri wrapper, and so its Java reference, alive until the Java constructor
			// returns.
			GC.KeepAlive (uri);
		}

#pragma warning disable 0169
		static Delegate cb_getError;
#pragma warning restore 0169

		static Delegate GetGetErrorHandler ()
		{
			// The delegate is created on first request and reused afterwards.
			if (cb_getError == null)
				cb_getError = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetError);
			return cb_getError;
		}

		static IntPtr n_GetError (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer is used because the reference to this object belongs to the Java
			// caller.
			global::Com.Amazon.Identity.Auth.Device.Workflow.WorkflowResponse __this = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Workflow.WorkflowResponse> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The AuthError returned by the possibly overridden property is handed back to Java as
			// a new local reference.
			var __ret = JNIEnv.ToLocalJniHandle (__this.Error);
			return __ret;
		}
#pragma warning disable 0169
		static Delegate cb_isError;
#pragma warning restore 0169

		static Delegate GetIsErrorHandler ()
		{
			if (cb_isError == null)
				cb_isError = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsError);
			return cb_isError;
		}

		static bool n_IsError (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Amazon.Identity.Auth.Device.Workflow.WorkflowResponse __this = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Workflow.WorkflowResponse> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The boolean goes straight back to Java, so no reference handling is needed.
			return __this.IsError;
		}
#pragma warning disable 0169
		static Delegate cb_isRecoverable;
#pragma warning restore 0169

		static Delegate GetIsRecoverableHandler ()
		{
			if (cb_isRecoverable == null)
				cb_isRecoverable = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsRecoverable);
			return cb_isRecoverable;
		}

		static bool n_IsRecoverable (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Amazon.Identity.Auth.Device.Workflow.WorkflowResponse __this = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Workflow.WorkflowResponse> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Returns the recoverable flag from the managed property, which may be an override,
			// with no conversion.
			return __this.IsRecoverable;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.workflow']/class[@name='WorkflowResponse']/method[@name='getError' and count(parameter)=0]"
		public virtual unsafe global::Com.Amazon.Identity.Auth.Device.AuthError Error {
			[Register ("getError", "()Lcom/amazon/identity/auth/device/AuthError;", "GetGetErrorHandler")]
			get {
				const string __id = "getError.()Lcom/amazon/identity/auth/device/AuthError;";
				// A non-virtual Java call is used when this is a managed subclass, so a base call
				// from an override reaches Java.
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// The wrapper takes ownership of the returned local reference and releases it
				// later.
				return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.AuthError> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.workflow']/class[@name='WorkflowResponse']/method[@name='isError' and count(parameter)=0]"
		public virtual unsafe bool IsError {
			[Register ("isError", "()Z", "GetIsErrorHandler")]
			get {
				const string __id = "isError.()Z";
				// Boolean results need no reference cleanup.
				bool __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
				return __rm;
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.workflow']/class[@name='WorkflowResponse']/method[@name='isRecoverable' and count(parameter)=0]"
		public virtual unsafe bool IsRecoverable {
			[Register ("isRecoverable", "()Z", "GetIsRecoverableHandler")]
			get {
				const string __id = "isRecoverable.()Z";
				bool __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
				return __rm;
			}
		}
#pragma warning disable 0169
		static Delegate cb_getResultJson;
#pragma warning restore 0169

		static Delegate GetGetResultJsonHandler ()
		{
			if (cb_getResultJson == null)
				cb_getResultJson = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetResultJson);
			return cb_getResultJson;
		}

		static IntPtr n_GetResultJson (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Amazon.Identity.Auth.Device.Workflow.WorkflowResponse __this = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Workflow.WorkflowResponse> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The JSONObject from the managed property is returned to Java as a fresh local
			// reference.
			var __ret = JNIEnv.ToLocalJniHandle (__this.ResultJson);
			return __ret;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.workflow']/class[@name='WorkflowResponse']/method[@name='getResultJson' and count(parameter)=0]"
		public virtual unsafe global::Org.Json.JSONObject ResultJson {
			[Register ("getResultJson", "()Lorg/json/JSONObject;", "GetGetResultJsonHandler")]
			get {
				const string __id = "getResultJson.()Lorg/json/JSONObject;";
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// Wraps the returned org.json object; the local reference now belongs to that
				// wrapper.
				return global::Java.Lang.Object.GetObject<global::Org.Json.JSONObject> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}
	}
}
