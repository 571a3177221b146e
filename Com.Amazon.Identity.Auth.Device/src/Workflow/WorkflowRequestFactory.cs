/*
 * Wraps a Java factory that turns an interactive request, a workflow URL, a workflow token and a
 * minimum token lifetime into a request object. The class is not sealed and GetWorkflowRequest is
 * virtual, so a managed subclass can override the factory step. Managed calls go from
 * GetWorkflowRequest to the Java method. Java calls made on a managed subclass come back through
 * the connector-created delegate to the n_ callback, which then invokes the override. Construction
 * requires a ServerCommunication argument, and a null one is passed to Java as null.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Amazon.Identity.Auth.Device.Workflow {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.amazon.identity.auth.device.workflow']/class[@name='WorkflowRequestFactory']"
	[global::Android.Runtime.Register ("com/amazon/identity/auth/device/workflow/WorkflowRequestFactory", DoNotGenerateAcw=true)]
	public class WorkflowRequestFactory : global::Java.Lang.Object {
		/// <summary>
		/// Member IDs are looked up here by signature strings, which must match the Java class
		/// exactly.
		/// </summary>
		internal static readonly JniPeerMembers _members =  new XAPeerMembers ("com/amazon/identity/auth/device/workflow/WorkflowRequestFactory", typeof (WorkflowRequestFactory));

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
		/// This constructor is protected so that the runtime and subclasses can wrap an existing
		/// Java instance without creating a new one.
		/// </summary>
		protected WorkflowRequestFactory (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.amazon.identity.auth.device.workflow']/class[@name='WorkflowRequestFactory']/constructor[@name='WorkflowRequestFactory' and count(parameter)=1 and parameter[1][@type='com.amazon.identity.auth.device.endpoint.ServerCommunication']]"
		[Register (".ctor", "(Lcom/amazon/identity/auth/device/endpoint/ServerCommunication;)V", "")]
		public unsafe WorkflowRequestFactory (global::Com.Amazon.Identity.Auth.Device.Endpoint.ServerCommunication serverCommunication) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero handle means the Java side already created the object, so construction
			// stops here.
			if (Handle != IntPtr.Zero)
				return;

			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A null serverCommunication becomes IntPtr.Zero, so the Java constructor receives
			// null and decides how to handle it.
			__args [0] = new JniArgumentValue (serverCommunication == null ? IntPtr.Zero : serverCommunication.Handle);
			var __r = _members.InstanceMethods.StartCreateInstance ("(Lcom/amazon/identity/auth/device/endpoint/ServerCommunication;)V", GetType (), __args);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("(Lcom/amazon/identity/auth/device/endpoint/ServerCommunication;)V", this, __args);
			// Keeps the argument's wrapper alive until the Java constructor has finished using its
			// reference.
			GC.KeepAlive (serverCommunication);
		}

#pragma warning disable 0169
		static Delegate cb_getWorkflowRequest_Lcom_amazon_identity_auth_device_interactive_InteractiveRequest_Ljava_lang_String_Lcom_amazon_identity_auth_device_workflow_WorkflowToken_I;
#pragma warning restore 0169

		/// <summary>
		/// This is the connector named in GetWorkflowRequest's Register attribute. It builds the
		/// delegate to the n_ callback on first use and caches it in the static field for later
		/// registrations.
		/// </summary>
		static Delegate GetGetWorkflowRequest_Lcom_amazon_identity_auth_device_interactive_InteractiveRequest_Ljava_lang_String_Lcom_amazon_identity_auth_device_workflow_WorkflowToken_IHandler ()
		{
			if (cb_getWorkflowRequest_Lcom_amazon_identity_auth_device_interactive_InteractiveRequest_Ljava_lang_String_Lcom_amazon_identity_auth_device_workflow_WorkflowToken_I == null)
				cb_getWorkflowRequest_Lcom_amazon_identity_auth_device_interactive_InteractiveRequest_Ljava_lang_String_Lcom_amazon_identity_auth_device_workflow_WorkflowToken_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, int, IntPtr>) n_GetWorkflowRequest_Lcom_amazon_identity_auth_device_interactive_InteractiveRequest_Ljava_lang_String_Lcom_amazon_identity_auth_device_workflow_WorkflowToken_I);
			return cb_getWorkflowRequest_Lcom_amazon_identity_auth_device_interactive_InteractiveRequest_Ljava_lang_String_Lcom_amazon_identity_auth_device_workflow_WorkflowToken_I;
		}

		static IntPtr n_GetWorkflowRequest_Lcom_amazon_identity_auth_device_interactive_InteractiveRequest_Ljava_lang_String_Lcom_amazon_identity_auth_device_workflow_WorkflowToken_I (IntPtr jnienv, IntPtr native__this, IntPtr native_request, IntPtr native_workflowUrl, IntPtr native_workflowToken, int minTokenLifetime)
		{
			// Java owns every incoming reference for the length of the callback, so each one is
			// wrapped with DoNotTransfer and none is deleted here.
			global::Com.Amazon.Identity.Auth.Device.Workflow.WorkflowRequestFactory __this = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Workflow.WorkflowRequestFactory> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Amazon.Identity.Auth.Device.Interactive.InteractiveRequest request = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Interactive.InteractiveRequest> (native_request, JniHandleOwnership.DoNotTransfer);
			string workflowUrl = JNIEnv.GetString (native_workflowUrl, JniHandleOwnership.DoNotTransfer);
			global::Com.Amazon.Identity.Auth.Device.Workflow.WorkflowToken workflowToken = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Workflow.WorkflowToken> (native_workflowToken, JniHandleOwnership.DoNotTransfer);
			// Calls the possibly overridden managed method, then converts its result into a new
			// local reference that Java receives as the return value.
			var __ret = JNIEnv.ToLocalJniHandle (__this.GetWorkflowRequest (request, workflowUrl, workflowToken, minTokenLifetime));
			return __ret;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.workflow']/class[@name='WorkflowRequestFactory']/method[@name='getWorkflowRequest' and count(parameter)=4 and parameter[1][@type='com.amazon.identity.auth.device.interactive.InteractiveRequest'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='com.amazon.identity.auth.device.workflow.WorkflowToken'] and parameter[4][@type='int']]"
		[Register ("getWorkflowRequest", "(Lcom/amazon/identity/auth/device/interactive/InteractiveRequest;Ljava/lang/String;Lcom/amazon/identity/auth/device/workflow/WorkflowToken;I)Lcom/amazon/identity/auth/device/AbstractRequest;", "GetGetWorkflowRequest_Lcom_amazon_identity_auth_device_interactive_InteractiveRequest_Ljava_lang_String_Lcom_amazon_identity_auth_device_workflow_WorkflowToken_IHandler")]
		public virtual unsafe global::Com.Amazon.Identity.Auth.Device.AbstractRequest GetWorkflowRequest (global::Com.Amazon.Identity.Auth.Device.Interactive.InteractiveRequest request, string workflowUrl, global::Com.Amazon.Identity.Auth.Device.Workflow.WorkflowToken workflowToken, int minTokenLifetime)
		{
			// The URL becomes a Java string local reference, which is freed in finally even if the
			// call throws.
			IntPtr native_workflowUrl = JNIEnv.NewString (workflowUrl);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [4];
				__args [0] = new JniArgumentValue (request == null ? IntPtr.Zero : request.Handle);
				__args [1] = new JniArgumentValue (native_workflowUrl);
				__args [2] = new JniArgumentValue (workflowToken == null ? IntPtr.Zero : workflowToken.Handle);
				// The lifetime is passed by value as a Java int; its units are defined by the Java
				// method.
				__args [3] = new JniArgumentValue (minTokenLifetime);
				// When this is a plain instance the call dispatches virtually. When it is a
				// managed subclass, the Java implementation is called non-virtually, so an
				// override that calls base.GetWorkflowRequest reaches Java instead of looping back
				// into itself.
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("getWorkflowRequest.(Lcom/amazon/identity/auth/device/interactive/InteractiveRequest;Ljava/lang/String;Lcom/amazon/identity/auth/device/workflow/WorkflowToken;I)Lcom/amazon/identity/auth/device/AbstractRequest;", this, __args);
			// TransferLocalRef makes the returned wrapper responsible for releasing the local
			// reference.
			return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.AbstractRequest> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_workflowUrl);
				GC.KeepAlive (request);
				GC.KeepAlive (workflowToken);
			}
		}

	}
}
