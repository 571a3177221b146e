/*
 * Bridges a Java listener interface with three callbacks (request cancelled, completed, failed)
 * between Java and .NET in both directions. The invoker wraps an existing Java object. Its public
 * methods look up the Java method ID once, pack the three arguments as JNI values and call into
 * Java. Its static n_ methods are the entry points Java calls back into: they turn raw handles
 * into managed objects and dispatch to the managed interface. The implementor goes the other way:
 * it is a Java instance created from .NET whose callbacks raise one of three EventHandler fields
 * with a fixed sender and an event-args object built from the arguments.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Amazon.Identity.Auth.Device.Interactive {
	[global::Android.Runtime.RegisterAttribute ("com/amazon/identity/auth/device/interactive/InternalInteractiveListener", DoNotGenerateAcw=true)]
	internal partial class IInternalInteractiveListenerInvoker : global::Java.Lang.Object, global::Com.Amazon.Identity.Auth.Device.Interactive.IInternalInteractiveListener {

		/// <summary>
		/// One peer-member table, keyed by the Java interface name and shared by every invoker;
		/// java_class_ref and JniPeerMembers both read from it.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/interactive/InternalInteractiveListener", typeof (IInternalInteractiveListenerInvoker));
		/// <summary>
		/// The interface class, used only by Validate for the instance-of check; method lookups use
		/// the per-instance class_ref instead.
		/// </summary>
		static global::System.IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Global reference to the concrete runtime class of the wrapped Java object. It is set in
		/// the constructor and freed in Dispose. All three method-ID lookups are made against it,
		/// so it must be non-zero whenever a call is made.
		/// </summary>
		global::System.IntPtr class_ref;

		/// <summary>
		/// Returns the per-instance concrete class, not the interface class held in _members.
		/// </summary>
		protected override global::System.IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Returns the managed peer for handle; transfer decides whether the JNI reference passed
		/// in is taken over or left with the caller.
		/// </summary>
		public static new global::Com.Amazon.Identity.Auth.Device.Interactive.IInternalInteractiveListener GetObject (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Interactive.IInternalInteractiveListener> (handle, transfer);
		}

		/// <summary>
		/// Called inside the base-constructor argument, so a handle whose object does not implement
		/// the Java interface throws InvalidCastException before any wrapper exists. The message
		/// names the object's actual Java class.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!global::Android.Runtime.JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						global::Android.Runtime.JNIEnv.GetClassNameFromInstance (handle), "com.amazon.identity.auth.device.interactive.InternalInteractiveListener"));
			return handle;
		}

		/// <summary>
		/// Deletes the global class reference and zeroes it, so a second Dispose does not delete it
		/// twice. The base then releases the object handle itself.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (class_ref != IntPtr.Zero)
				global::Android.Runtime.JNIEnv.DeleteGlobalRef (class_ref);
			class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IInternalInteractiveListenerInvoker (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference that is valid only in the current JNI
			// frame. It is promoted to a global reference for class_ref and the local one is
			// deleted right away, so no local reference leaks.
			IntPtr local_ref = global::Android.Runtime.JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			class_ref = global::Android.Runtime.JNIEnv.NewGlobalRef (local_ref);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Lazily built delegate for the Java-to-.NET cancel callback. It is created once and
		/// reused on every request for it.
		/// </summary>
		static Delegate cb_onRequestCancel_Landroid_content_Context_Lcom_amazon_identity_auth_device_interactive_InteractiveRequestRecord_Lcom_amazon_identity_auth_device_workflow_WorkflowCancellation_;
#pragma warning disable 0169
		/// <summary>
		/// On the first call, wraps n_OnRequestCancel in a delegate through
		/// JNINativeWrapper.CreateDelegate and caches it in the field above. Later calls return the
		/// same instance.
		/// </summary>
		static Delegate GetOnRequestCancel_Landroid_content_Context_Lcom_amazon_identity_auth_device_interactive_InteractiveRequestRecord_Lcom_amazon_identity_auth_device_workflow_WorkflowCancellation_Handler ()
		{
			if (cb_onRequestCancel_Landroid_content_Context_Lcom_amazon_identity_auth_device_interactive_InteractiveRequestRecord_Lcom_amazon_identity_auth_device_workflow_WorkflowCancellation_ == null)
				cb_onRequestCancel_Landroid_content_Context_Lcom_amazon_identity_auth_device_interactive_InteractiveRequestRecord_Lcom_amazon_identity_auth_device_workflow_WorkflowCancellation_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_OnRequestCancel_Landroid_content_Context_Lcom_amazon_identity_auth_device_interactive_InteractiveRequestRecord_Lcom_amazon_identity_auth_device_workflow_WorkflowCancellation_);
			return cb_onRequestCancel_Landroid_content_Context_Lcom_amazon_identity_auth_device_interactive_InteractiveRequestRecord_Lcom_amazon_identity_auth_device_workflow_WorkflowCancellation_;
		}

		/// <summary>
		/// Entry point Java calls with the JNI environment, the receiver and three object handles,
		/// in the order of the Java signature. DoNotTransfer leaves ownership of those references
		/// with the caller, so the wrappers made here do not release them. The receiver's managed
		/// peer then gets the converted arguments.
		/// </summary>
		static void n_OnRequestCancel_Landroid_content_Context_Lcom_amazon_identity_auth_device_interactive_InteractiveRequestRecord_Lcom_amazon_identity_auth_device_workflow_WorkflowCancellation_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
		{
			global::Com.Amazon.Identity.Auth.Device.Interactive.IInternalInteractiveListener __this = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Interactive.IInternalInteractiveListener> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Android.Content.Context p0 = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_p0, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Com.Amazon.Identity.Auth.Device.Interactive.InteractiveRequestRecord p1 = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Interactive.InteractiveRequestRecord> (native_p1, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Com.Amazon.Identity.Auth.Device.Workflow.WorkflowCancellation p2 = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Workflow.WorkflowCancellation> (native_p2, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.OnRequestCancel (p0, p1, p2);
		}
#pragma warning restore 0169

		/// <summary>
		/// Per-instance cache of the onRequestCancel method ID; zero means it has not been looked
		/// up yet.
		/// </summary>
		IntPtr id_onRequestCancel_Landroid_content_Context_Lcom_amazon_identity_auth_device_interactive_InteractiveRequestRecord_Lcom_amazon_identity_auth_device_workflow_WorkflowCancellation_;
		/// <summary>
		/// Forwards to the Java object. The method ID is resolved once, by name and JNI signature
		/// (three object parameters, void return), against class_ref. The three arguments go into a
		/// stack array in signature order, and a null argument becomes a zero handle, which Java
		/// sees as null.
		/// </summary>
		public unsafe void OnRequestCancel (global::Android.Content.Context p0, global::Com.Amazon.Identity.Auth.Device.Interactive.InteractiveRequestRecord p1, global::Com.Amazon.Identity.Auth.Device.Workflow.WorkflowCancellation p2)
		{
			if (id_onRequestCancel_Landroid_content_Context_Lcom_amazon_identity_auth_device_interactive_InteractiveRequestRecord_Lcom_amazon_identity_auth_device_workflow_WorkflowCancellation_ == IntPtr.Zero)
				id_onRequestCancel_Landroid_content_Context_Lcom_amazon_identity_auth_device_interactive_InteractiveRequestRecord_Lcom_amazon_identity_auth_device_workflow_WorkflowCancellation_ = JNIEnv.GetMethodID (class_ref, "onRequestCancel", "(Landroid/content/Context;Lcom/amazon/identity/auth/device/interactive/InteractiveRequestRecord;Lcom/amazon/identity/auth/device/workflow/WorkflowCancellation;)V");
			JValue* __args = stackalloc JValue [3];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			__args [1] = new JValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
			__args [2] = new JValue (p2 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p2).Handle);
			JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_onRequestCancel_Landroid_content_Context_Lcom_amazon_identity_auth_device_interactive_InteractiveRequestRecord_Lcom_amazon_identity_auth_device_workflow_WorkflowCancellation_, __args);
		}

		/// <summary>
		/// Cached delegate for the completion callback, built the same way as the cancel one.
		/// </summary>
		static Delegate cb_onRequestCompletion_Landroid_content_Context_Lcom_amazon_identity_auth_device_interactive_InteractiveRequestRecord_Landroid_net_Uri_;
#pragma warning disable 0169
		static Delegate GetOnRequestCompletion_Landroid_content_Context_Lcom_amazon_identity_auth_device_interactive_InteractiveRequestRecord_Landroid_net_Uri_Handler ()
		{
			if (cb_onRequestCompletion_Landroid_content_Context_Lcom_amazon_identity_auth_device_interactive_InteractiveRequestRecord_Landroid_net_Uri_ == null)
				cb_onRequestCompletion_Landroid_content_Context_Lcom_amazon_identity_auth_device_interactive_InteractiveRequestRecord_Landroid_net_Uri_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_OnRequestCompletion_Landroid_content_Context_Lcom_amazon_identity_auth_device_interactive_InteractiveRequestRecord_Landroid_net_Uri_);
			return cb_onRequestCompletion_Landroid_content_Context_Lcom_amazon_identity_auth_device_interactive_InteractiveRequestRecord_Landroid_net_Uri_;
		}

		/// <summary>
		/// Same conversion as the cancel entry point, except that the third handle becomes an
		/// Android Uri.
		/// </summary>
		static void n_OnRequestCompletion_Landroid_content_Context_Lcom_amazon_identity_auth_device_interactive_InteractiveRequestRecord_Landroid_net_Uri_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
		{
			global::Com.Amazon.Identity.Auth.Device.Interactive.IInternalInteractiveListener __this = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Interactive.IInternalInteractiveListener> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Android.Content.Context p0 = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_p0, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Com.Amazon.Identity.Auth.Device.Interactive.InteractiveRequestRecord p1 = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Interactive.InteractiveRequestRecord> (native_p1, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Android.Net.Uri p2 = global::Java.Lang.Object.GetObject<global::Android.Net.Uri> (native_p2, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.OnRequestCompletion (p0, p1, p2);
		}
#pragma warning restore 0169

		/// <summary>
		/// Per-instance method-ID cache for onRequestCompletion; zero until the first call.
		/// </summary>
		IntPtr id_onRequestCompletion_Landroid_content_Context_Lcom_amazon_identity_auth_device_interactive_InteractiveRequestRecord_Landroid_net_Uri_;
		/// <summary>
		/// Same call sequence as OnRequestCancel. The signature ends in android/net/Uri, so the
		/// third argument must be a Uri or null.
		/// </summary>
		public unsafe void OnRequestCompletion (global::Android.Content.Context p0, global::Com.Amazon.Identity.Auth.Device.Interactive.InteractiveRequestRecord p1, global::Android.Net.Uri p2)
		{
			if (id_onRequestCompletion_Landroid_content_Context_Lcom_amazon_identity_auth_device_interactive_InteractiveRequestRecord_Landroid_net_Uri_ == IntPtr.Zero)
				id_onRequestCompletion_Landroid_content_Context_Lcom_amazon_identity_auth_device_interactive_InteractiveRequestRecord_Landroid_net_Uri_ = JNIEnv.GetMethodID (class_ref, "onRequestCompletion", "(Landroid/content/Context;Lcom/amazon/identity/auth/device/interactive/InteractiveRequestRecord;Landroid/net/Uri;)V");
			JValue* __args = stackalloc JValue [3];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			__args [1] = new JValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
			__args [2] = new JValue (p2 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p2).Handle);
			JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_onRequestCompletion_Landroid_content_Context_Lcom_amazon_identity_auth_device_interactive_InteractiveRequestRecord_Landroid_net_Uri_, __args);
		}

		/// <summary>
		/// Cached delegate for the error callback.
		/// </summary>
		static Delegate cb_onRequestError_Landroid_content_Context_Lcom_amazon_identity_auth_device_interactive_InteractiveRequestRecord_Ljava_lang_Exception_;
#pragma warning disable 0169
		static Delegate GetOnRequestError_Landroid_content_Context_Lcom_amazon_identity_auth_device_interactive_InteractiveRequestRecord_Ljava_lang_Exception_Handler ()
		{
			if (cb_onRequestError_Landroid_content_Context_Lcom_amazon_identity_auth_device_interactive_InteractiveRequestRecord_Ljava_lang_Exception_ == null)
				cb_onRequestError_Landroid_content_Context_Lcom_amazon_identity_auth_device_interactive_InteractiveRequestRecord_Ljava_lang_Exception_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_OnRequestError_Landroid_content_Context_Lcom_amazon_identity_auth_device_interactive_InteractiveRequestRecord_Ljava_lang_Exception_);
			return cb_onRequestError_Landroid_content_Context_Lcom_amazon_identity_auth_device_interactive_InteractiveRequestRecord_Ljava_lang_Exception_;
		}

		/// <summary>
		/// The third handle becomes a Java.Lang.Exception, so Java exceptions reach managed
		/// listeners as wrapper objects rather than managed exceptions.
		/// </summary>
		static void n_OnRequestError_Landroid_content_Context_Lcom_amazon_identity_auth_device_interactive_InteractiveRequestRecord_Ljava_lang_Exception_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
		{
			global::Com.Amazon.Identity.Auth.Device.Interactive.IInternalInteractiveListener __this = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Interactive.IInternalInteractiveListener> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Android.Content.Context p0 = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_p0, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Com.Amazon.Identity.Auth.Device.Interactive.InteractiveRequestRecord p1 = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Interactive.InteractiveRequestRecord> (native_p1, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::Java.Lang.Exception p2 = global::Java.Lang.Object.GetObject<global::Java.Lang.Exception> (native_p2, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.OnRequestError (p0, p1, p2);
		}
#pragma warning restore 0169

		/// <summary>
		/// Per-instance method-ID cache for onRequestError; zero until the first call.
		/// </summary>
		IntPtr id_onRequestError_Landroid_content_Context_Lcom_amazon_identity_auth_device_interactive_InteractiveRequestRecord_Ljava_lang_Exception_;
		public unsafe void OnRequestError (global::Android.Content.Context p0, global::Com.Amazon.Identity.Auth.Device.Interactive.InteractiveRequestRecord p1, global::Java.Lang.Exception p2)
		{
			if (id_onRequestError_Landroid_content_Context_Lcom_amazon_identity_auth_device_interactive_InteractiveRequestRecord_Ljava_lang_Exception_ == IntPtr.Zero)
				id_onRequestError_Landroid_content_Context_Lcom_amazon_identity_auth_device_interactive_InteractiveRequestRecord_Ljava_lang_Exception_ = JNIEnv.GetMethodID (class_ref, "onRequestError", "(Landroid/content/Context;Lcom/amazon/identity/auth/device/interactive/InteractiveRequestRecord;Ljava/lang/Exception;)V");
			JValue* __args = stackalloc JValue [3];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			__args [1] = new JValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
			// Java.Lang.Exception already derives from Java.Lang.Object, so its Handle is read
			// without the cast used for the other two arguments.
			__args [2] = new JValue (p2 == null ? IntPtr.Zero : p2.Handle);
			JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_onRequestError_Landroid_content_Context_Lcom_amazon_identity_auth_device_interactive_InteractiveRequestRecord_Ljava_lang_Exception_, __args);
		}

	}

	[global::Android.Runtime.RegisterAttribute ("mono/com/amazon/identity/auth/device/interactive/InternalInteractiveListenerImplementor")]
	internal sealed partial class IInternalInteractiveListenerImplementor : global::Java.Lang.Object, IInternalInteractiveListener {

		/// <summary>
		/// Passed unchanged as the sender of every event this instance raises; set once in the
		/// constructor.
		/// </summary>
		object sender;

		/// <summary>
		/// Creates a new Java instance of the implementor class in two steps. StartCreateInstance
		/// produces a handle that the base constructor takes over as a local reference
		/// (TransferLocalRef). FinishCreateInstance then completes it with the same no-argument
		/// "()V" signature.
		/// </summary>
		public IInternalInteractiveListenerImplementor (object sender) : 
				base (
					global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/amazon/identity/auth/device/interactive/InternalInteractiveListenerImplementor", "()V"),
					JniHandleOwnership.TransferLocalRef)
		{
			global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
			this.sender = sender;
		}

#pragma warning disable 0649
		/// <summary>
		/// A plain public field, not an event. While it is null, a cancel callback from Java is
		/// silently dropped.
		/// </summary>
		public EventHandler<global::Com.Amazon.Identity.Auth.Device.Interactive.RequestCancelEventArgs> OnRequestCancelHandler;
#pragma warning restore 0649

		public void OnRequestCancel (global::Android.Content.Context p0, global::Com.Amazon.Identity.Auth.Device.Interactive.InteractiveRequestRecord p1, global::Com.Amazon.Identity.Auth.Device.Workflow.WorkflowCancellation p2)
		{
			// Copies the field before the null check, so a handler cleared by another thread
			// between the check and the call cannot cause a NullReferenceException.
			var __h = OnRequestCancelHandler;
			if (__h != null)
				__h (sender, new global::Com.Amazon.Identity.Auth.Device.Interactive.RequestCancelEventArgs (p0, p1, p2));
		}

#pragma warning disable 0649
		/// <summary>
		/// Handler for completion callbacks; null means completions are ignored.
		/// </summary>
		public EventHandler<global::Com.Amazon.Identity.Auth.Device.Interactive.RequestCompletionEventArgs> OnRequestCompletionHandler;
#pragma warning restore 0649

		public void OnRequestCompletion (global::Android.Content.Context p0, global::Com.Amazon.Identity.Auth.Device.Interactive.InteractiveRequestRecord p1, global::Android.Net.Uri p2)
		{
			// Same copy-then-check pattern as the cancel path; the event args carry the context,
			// the request record and the Uri.
			var __h = OnRequestCompletionHandler;
			if (__h != null)
				__h (sender, new global::Com.Amazon.Identity.Auth.Device.Interactive.RequestCompletionEventArgs (p0, p1, p2));
		}

#pragma warning disable 0649
		/// <summary>
		/// Handler for error callbacks; null means errors from Java are ignored.
		/// </summary>
		public EventHandler<global::Com.Amazon.Identity.Auth.Device.Interactive.RequestErrorEventArgs> OnRequestErrorHandler;
#pragma warning restore 0649

		public void OnRequestError (global::Android.Content.Context p0, global::Com.Amazon.Identity.Auth.Device.Interactive.InteractiveRequestRecord p1, global::Java.Lang.Exception p2)
		{
			// Same copy-then-check pattern; the Java exception object reaches subscribers inside
			// the event args.
			var __h = OnRequestErrorHandler;
			if (__h != null)
				__h (sender, new global::Com.Amazon.Identity.Auth.Device.Interactive.RequestErrorEventArgs (p0, p1, p2));
		}

		/// <summary>
		/// True only when all three handler fields are null, that is, when nothing would observe a
		/// callback. A null value throws NullReferenceException.
		/// </summary>
		internal static bool __IsEmpty (global::Com.Amazon.Identity.Auth.Device.Interactive.IInternalInteractiveListenerImplementor value)
		{
			return value.OnRequestCancelHandler == null && value.OnRequestCompletionHandler == null && value.OnRequestErrorHandler == null;
		}
	}
}
