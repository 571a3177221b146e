/*
 * Wraps the Java classes WorkflowCancellation and WorkflowToken of the workflow package. Both have
 * the same shape and expose no Java members. Each class creates its static _members object once
 * and returns it from JniPeerMembers, which is how Java.Interop finds the matching Java class.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace Com.Amazon.Identity.Auth.Device.Workflow {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.amazon.identity.auth.device.workflow']/class[@name='WorkflowCancellation']"
	[global::Android.Runtime.Register ("com/amazon/identity/auth/device/workflow/WorkflowCancellation", DoNotGenerateAcw=true)]
	public partial class WorkflowCancellation : global::Java.Lang.Object {
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/workflow/WorkflowCancellation", typeof (WorkflowCancellation));

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Reports the managed peer type, so the base class can tell an instance of exactly this
		/// type from a managed subclass of it.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// The runtime calls this to wrap a Java object handed to .NET. transfer says whether the
		/// wrapper takes over the JNI reference or makes its own.
		/// </summary>
		protected WorkflowCancellation (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.amazon.identity.auth.device.workflow']/class[@name='WorkflowToken']"
	[global::Android.Runtime.Register ("com/amazon/identity/auth/device/workflow/WorkflowToken", DoNotGenerateAcw=true)]
	public partial class WorkflowToken : global::Java.Lang.Object {
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/workflow/WorkflowToken", typeof (WorkflowToken));

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		protected WorkflowToken (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}
}
