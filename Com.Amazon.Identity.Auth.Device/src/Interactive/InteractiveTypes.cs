/*
 * Binds the Java types that carry interactive requests. These are the listener interfaces that
 * receive success, error and cancel results, and the internal listener and state hooks that see a
 * request start, complete, fail or be cancelled. They also include the request source that
 * supplies context and state, and the abstract InteractiveRequest with its Builder.
 * IInteractiveListener joins the cancellable listener callbacks with IInteractiveAPI's request
 * type, and it is the listener type RequestContext accepts.
 * IInteractiveState.ProcessPendingResponses takes that RequestContext, and IRequestSource exposes
 * an IInteractiveState.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Amazon.Identity.Auth.Device.Interactive {

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.amazon.identity.auth.device.interactive']/interface[@name='InteractiveAPI']"
	[Register ("com/amazon/identity/auth/device/interactive/InteractiveAPI", "", "Com.Amazon.Identity.Auth.Device.Interactive.IInteractiveAPIInvoker")]
	public partial interface IInteractiveAPI : IJavaObject, IJavaPeerable {
		/// <summary>
		/// getRequestType takes no arguments and returns a Java String. InteractiveRequest declares
		/// an abstract property bound to the same Java method name.
		/// </summary>
		string RequestType {
			[Register ("getRequestType", "()Ljava/lang/String;", "GetGetRequestTypeHandler:Com.Amazon.Identity.Auth.Device.Interactive.IInteractiveAPIInvoker, Com.Amazon.Identity.Auth.Device")] get;
		}
	}

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.amazon.identity.auth.device.interactive']/interface[@name='InteractiveListener']"
	[Register ("com/amazon/identity/auth/device/interactive/InteractiveListener", "", "Com.Amazon.Identity.Auth.Device.Interactive.IInteractiveListenerInvoker")]
	[global::Java.Interop.JavaTypeParameters (new string [] {"S", "F", "C"})]
	public partial interface IInteractiveListener : global::Com.Amazon.Identity.Auth.Device.Api.ICancellableListener, global::Com.Amazon.Identity.Auth.Device.Interactive.IInteractiveAPI {
		// All three callbacks are redeclared with new so each registers against this interface's
		// invoker. One public method of each name on an implementing class satisfies these
		// declarations and the inherited ones from ICancellableListener and IListener.
		[Register ("onCancel", "(Ljava/lang/Object;)V", "GetOnCancel_Ljava_lang_Object_Handler:Com.Amazon.Identity.Auth.Device.Interactive.IInteractiveListenerInvoker, Com.Amazon.Identity.Auth.Device")]
		new void OnCancel (global::Java.Lang.Object p0);

		[Register ("onError", "(Ljava/lang/Object;)V", "GetOnError_Ljava_lang_Object_Handler:Com.Amazon.Identity.Auth.Device.Interactive.IInteractiveListenerInvoker, Com.Amazon.Identity.Auth.Device")]
		new void OnError (global::Java.Lang.Object p0);

		[Register ("onSuccess", "(Ljava/lang/Object;)V", "GetOnSuccess_Ljava_lang_Object_Handler:Com.Amazon.Identity.Auth.Device.Interactive.IInteractiveListenerInvoker, Com.Amazon.Identity.Auth.Device")]
		new void OnSuccess (global::Java.Lang.Object p0);
	}

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.amazon.identity.auth.device.interactive']/interface[@name='InternalInteractiveListener']"
	[Register ("com/amazon/identity/auth/device/interactive/InternalInteractiveListener", "", "Com.Amazon.Identity.Auth.Device.Interactive.IInternalInteractiveListenerInvoker")]
	public partial interface IInternalInteractiveListener : IJavaObject, IJavaPeerable {
		/// <summary>
		/// Called with a Context, the InteractiveRequestRecord of the request concerned, and a
		/// WorkflowCancellation.
		/// </summary>
		[Register ("onRequestCancel", "(Landroid/content/Context;Lcom/amazon/identity/auth/device/interactive/InteractiveRequestRecord;Lcom/amazon/identity/auth/device/workflow/WorkflowCancellation;)V", "GetOnRequestCancel_Landroid_content_Context_Lcom_amazon_identity_auth_device_interactive_InteractiveRequestRecord_Lcom_amazon_identity_auth_device_workflow_WorkflowCancellation_Handler:Com.Amazon.Identity.Auth.Device.Interactive.IInternalInteractiveListenerInvoker, Com.Amazon.Identity.Auth.Device")]
		void OnRequestCancel (global::Android.Content.Context p0, global::Com.Amazon.Identity.Auth.Device.Interactive.InteractiveRequestRecord p1, global::Com.Amazon.Identity.Auth.Device.Workflow.WorkflowCancellation p2);

		/// <summary>
		/// Completion passes an Android Uri as the third argument, whereas the other two callbacks
		/// pass a cancellation object or an exception.
		/// </summary>
		[Register ("onRequestCompletion", "(Landroid/content/Context;Lcom/amazon/identity/auth/device/interactive/InteractiveRequestRecord;Landroid/net/Uri;)V", "GetOnRequestCompletion_Landroid_content_Context_Lcom_amazon_identity_auth_device_interactive_InteractiveRequestRecord_Landroid_net_Uri_Handler:Com.Amazon.Identity.Auth.Device.Interactive.IInternalInteractiveListenerInvoker, Com.Amazon.Identity.Auth.Device")]
		void OnRequestCompletion (global::Android.Content.Context p0, global::Com.Amazon.Identity.Auth.Device.Interactive.InteractiveRequestRecord p1, global::Android.Net.Uri p2);

		/// <summary>
		/// The third argument is a Java.Lang.Exception wrapper handed in as a value, not an
		/// exception thrown in managed code.
		/// </summary>
		[Register ("onRequestError", "(Landroid/content/Context;Lcom/amazon/identity/auth/device/interactive/InteractiveRequestRecord;Ljava/lang/Exception;)V", "GetOnRequestError_Landroid_content_Context_Lcom_amazon_identity_auth_device_interactive_InteractiveRequestRecord_Ljava_lang_Exception_Handler:Com.Amazon.Identity.Auth.Device.Interactive.IInternalInteractiveListenerInvoker, Com.Amazon.Identity.Auth.Device")]
		void OnRequestError (global::Android.Content.Context p0, global::Com.Amazon.Identity.Auth.Device.Interactive.InteractiveRequestRecord p1, global::Java.Lang.Exception p2);
	}

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.amazon.identity.auth.device.interactive']/interface[@name='InteractiveState']"
	[Register ("com/amazon/identity/auth/device/interactive/InteractiveState", "", "Com.Amazon.Identity.Auth.Device.Interactive.IInteractiveStateInvoker")]
	public partial interface IInteractiveState : IJavaObject, IJavaPeerable {
		/// <summary>
		/// Takes an InteractiveRequestRecord, the same type that IRequestSource.OnStartRequest and
		/// the IInternalInteractiveListener callbacks receive.
		/// </summary>
		[Register ("onRequestStart", "(Lcom/amazon/identity/auth/device/interactive/InteractiveRequestRecord;)V", "GetOnRequestStart_Lcom_amazon_identity_auth_device_interactive_InteractiveRequestRecord_Handler:Com.Amazon.Identity.Auth.Device.Interactive.IInteractiveStateInvoker, Com.Amazon.Identity.Auth.Device")]
		void OnRequestStart (global::Com.Amazon.Identity.Auth.Device.Interactive.InteractiveRequestRecord p0);

		/// <summary>
		/// Its only argument is the workflow RequestContext, the object whose listeners are managed
		/// through RegisterListener and UnregisterListener.
		/// </summary>
		[Register ("processPendingResponses", "(Lcom/amazon/identity/auth/device/api/workflow/RequestContext;)V", "GetProcessPendingResponses_Lcom_amazon_identity_auth_device_api_workflow_RequestContext_Handler:Com.Amazon.Identity.Auth.Device.Interactive.IInteractiveStateInvoker, Com.Amazon.Identity.Auth.Device")]
		void ProcessPendingResponses (global::Com.Amazon.Identity.Auth.Device.Api.Workflow.RequestContext p0);
	}

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.amazon.identity.auth.device.interactive']/interface[@name='RequestSource']"
	[Register ("com/amazon/identity/auth/device/interactive/RequestSource", "", "Com.Amazon.Identity.Auth.Device.Interactive.IRequestSourceInvoker")]
	public partial interface IRequestSource : IJavaObject, IJavaPeerable {
		/// <summary>
		/// Returned as a plain Java.Lang.Object, so callers cast it to the concrete type they
		/// expect.
		/// </summary>
		global::Java.Lang.Object BackingObject {
			[Register ("getBackingObject", "()Ljava/lang/Object;", "GetGetBackingObjectHandler:Com.Amazon.Identity.Auth.Device.Interactive.IRequestSourceInvoker, Com.Amazon.Identity.Auth.Device")] get;
		}

		global::Android.Content.Context Context {
			[Register ("getContext", "()Landroid/content/Context;", "GetGetContextHandler:Com.Amazon.Identity.Auth.Device.Interactive.IRequestSourceInvoker, Com.Amazon.Identity.Auth.Device")] get;
		}

		global::Com.Amazon.Identity.Auth.Device.Interactive.IInteractiveState InteractiveState {
			[Register ("getInteractiveState", "()Lcom/amazon/identity/auth/device/interactive/InteractiveState;", "GetGetInteractiveStateHandler:Com.Amazon.Identity.Auth.Device.Interactive.IRequestSourceInvoker, Com.Amazon.Identity.Auth.Device")] get;
		}

		/// <summary>
		/// The Z in the JNI signature is Java boolean, which maps to bool.
		/// </summary>
		bool IsHookNeededOnUIResume {
			[Register ("isHookNeededOnUIResume", "()Z", "GetIsHookNeededOnUIResumeHandler:Com.Amazon.Identity.Auth.Device.Interactive.IRequestSourceInvoker, Com.Amazon.Identity.Auth.Device")] get;
		}

		[Register ("onStartRequest", "(Lcom/amazon/identity/auth/device/interactive/InteractiveRequestRecord;)V", "GetOnStartRequest_Lcom_amazon_identity_auth_device_interactive_InteractiveRequestRecord_Handler:Com.Amazon.Identity.Auth.Device.Interactive.IRequestSourceInvoker, Com.Amazon.Identity.Auth.Device")]
		void OnStartRequest (global::Com.Amazon.Identity.Auth.Device.Interactive.InteractiveRequestRecord p0);
	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.amazon.identity.auth.device.interactive']/class[@name='InteractiveRequest']"
	[global::Android.Runtime.Register ("com/amazon/identity/auth/device/interactive/InteractiveRequest", DoNotGenerateAcw=true)]
	[global::Java.Interop.JavaTypeParameters (new string [] {"T extends com.amazon.identity.auth.device.interactive.InteractiveListener<?, ?, ?>"})]
	public abstract partial class InteractiveRequest : global::Java.Lang.Object {
		// Private, so only this class's own members use it. The nested Builder keeps a separate
		// table.
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/interactive/InteractiveRequest", typeof (InteractiveRequest));

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		// Protected, so managed request types can subclass InteractiveRequest around an existing
		// Java reference.
		protected InteractiveRequest (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Abstract, so each request type reports its own listener class as a java.lang.Class
		// wrapper.
		public abstract global::Java.Lang.Class ListenerClass {
			[Register ("getListenerClass", "()Ljava/lang/Class;", "GetGetListenerClassHandler")] get;
		}

		// Virtual with a Java implementation behind it: unless a subclass overrides it, it calls
		// Java's getRequestExtras and wraps the Bundle that comes back.
		public virtual unsafe global::Android.OS.Bundle RequestExtras {
			[Register ("getRequestExtras", "()Landroid/os/Bundle;", "GetGetRequestExtrasHandler")]
			get {
				const string __id = "getRequestExtras.()Landroid/os/Bundle;";
				// There are no arguments, so null is passed for the argument array. The call is
				// virtual or non-virtual depending on whether the instance's type matches this
				// table's managed type.
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// Ownership of the local reference passes to the Bundle wrapper, and a null Bundle
				// from Java yields null.
				return global::Java.Lang.Object.GetObject<global::Android.OS.Bundle> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		public abstract string RequestType {
			[Register ("getRequestType", "()Ljava/lang/String;", "GetGetRequestTypeHandler")] get;
		}

		// Metadata.xml XPath class reference: path="/api/package[@name='com.amazon.identity.auth.device.interactive']/class[@name='InteractiveRequest.Builder']"
		[global::Android.Runtime.Register ("com/amazon/identity/auth/device/interactive/InteractiveRequest$Builder", DoNotGenerateAcw=true)]
		public abstract partial class Builder : global::Java.Lang.Object {
			/// <summary>
			/// The $ in the JNI name is Java's separator for a nested class, so this binds
			/// InteractiveRequest.Builder. Inside Builder, this field hides the outer class's
			/// table.
			/// </summary>
			static readonly JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/interactive/InteractiveRequest$Builder", typeof (Builder));

			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			protected Builder (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			/// <summary>
			/// The JNI signature returns InteractiveRequest, but the managed declaration exposes
			/// Java.Lang.Object, so callers cast the built request.
			/// </summary>
			[Register ("build", "()Lcom/amazon/identity/auth/device/interactive/InteractiveRequest;", "GetBuildHandler")]
			public abstract global::Java.Lang.Object Build ();
		}
	}
}
