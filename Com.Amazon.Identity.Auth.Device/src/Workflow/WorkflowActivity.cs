/*
 * Exposes a Java activity class to managed code as a sealed wrapper. The shared _members table
 * resolves the Java class and its members by JNI name and signature. The constructors either adopt
 * an existing Java instance or create a new one. The static HandleResponseUri forwards a Uri, an
 * Activity and a tag string to the Java method of the same name.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Amazon.Identity.Auth.Device.Workflow {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.amazon.identity.auth.device.workflow']/class[@name='WorkflowActivity']"
	[global::Android.Runtime.Register ("com/amazon/identity/auth/device/workflow/WorkflowActivity", DoNotGenerateAcw=true)]
	public sealed class WorkflowActivity : global::Android.App.Activity {

		/// <summary>
		/// Holds the Java class and its member IDs, keyed by the JNI class name. Every call below
		/// looks a member up by its name-plus-signature string, so a string that does not match the
		/// Java member fails at run time.
		/// </summary>
		internal static readonly JniPeerMembers _members =  new XAPeerMembers ("com/amazon/identity/auth/device/workflow/WorkflowActivity", typeof (WorkflowActivity));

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

		internal WorkflowActivity (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.amazon.identity.auth.device.workflow']/class[@name='WorkflowActivity']/constructor[@name='WorkflowActivity' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe WorkflowActivity () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero handle means the Java object already exists and is being wrapped, so no
			// second Java instance is created.
			if (Handle != IntPtr.Zero)
				return;

			var __r = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			// The handle is set between start and finish so that this object is registered as the
			// peer before the Java constructor runs.
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.workflow']/class[@name='WorkflowActivity']/method[@name='handleResponseUri' and count(parameter)=3 and parameter[1][@type='android.net.Uri'] and parameter[2][@type='android.app.Activity'] and parameter[3][@type='java.lang.String']]"
		[Register ("handleResponseUri", "(Landroid/net/Uri;Landroid/app/Activity;Ljava/lang/String;)V", "")]
		public static unsafe void HandleResponseUri (global::Android.Net.Uri uri, global::Android.App.Activity activity, string tag)
		{
			// The tag becomes a Java string local reference, which the finally block deletes even
			// if the Java call throws.
			IntPtr native_tag = JNIEnv.NewString (tag);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				// A null argument is passed as IntPtr.Zero, which Java receives as null.
				__args [0] = new JniArgumentValue (uri == null ? IntPtr.Zero : ((global::Java.Lang.Object) uri).Handle);
				__args [1] = new JniArgumentValue (activity == null ? IntPtr.Zero : ((global::Java.Lang.Object) activity).Handle);
				__args [2] = new JniArgumentValue (native_tag);
				_members.StaticMethods.InvokeVoidMethod ("handleResponseUri.(Landroid/net/Uri;Landroid/app/Activity;Ljava/lang/String;)V", __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_tag);
				// KeepAlive stops the wrappers from being collected, which would release their
				// Java references, before the call returns.
				GC.KeepAlive (uri);
				GC.KeepAlive (activity);
			}
		}
	}
}
