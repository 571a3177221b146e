/*
 * Binds the Java RequestContext so managed code can create one from an Android Context and add or
 * remove interactive listeners on it. Each method packs its single argument into a stack-allocated
 * JNI argument slot and invokes the Java method through the _members table. Each method also keeps
 * the managed argument alive until the call returns. Create is how managed code obtains an
 * instance, since the wrapping constructor is internal.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Amazon.Identity.Auth.Device.Api.Workflow {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.amazon.identity.auth.device.api.workflow']/class[@name='RequestContext']"
	[global::Android.Runtime.Register ("com/amazon/identity/auth/device/api/workflow/RequestContext", DoNotGenerateAcw=true)]
	public sealed partial class RequestContext : global::Java.Lang.Object {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/api/workflow/RequestContext", typeof (RequestContext));

		/// <summary>
		/// Raw JNI handle of the Java class, read from the peer table.
		/// </summary>
		internal static IntPtr class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Java class handle paired with ThresholdType when a call has to be made non-virtually
		/// against this class.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		internal RequestContext (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.api.workflow']/class[@name='RequestContext']/method[@name='create' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
		[Register ("create", "(Landroid/content/Context;)Lcom/amazon/identity/auth/device/api/workflow/RequestContext;", "")]
		public static unsafe global::Com.Amazon.Identity.Auth.Device.Api.Workflow.RequestContext Create (global::Android.Content.Context context)
		{
			const string __id = "create.(Landroid/content/Context;)Lcom/amazon/identity/auth/device/api/workflow/RequestContext;";
			try {
				// A single stack-allocated slot holds the one argument, so a call needs no heap
				// array.
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null context becomes IntPtr.Zero, which Java receives as null. Any other
				// context is cast to Java.Lang.Object for its handle, which every Android Context
				// wrapper derives from.
				__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				// TransferLocalRef hands the returned local reference to the wrapper, which
				// releases it. If Java returns null, the handle is zero and the method returns
				// null.
				return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Api.Workflow.RequestContext> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Keeps the managed context reachable until the Java call finishes, so its peer
				// cannot be collected while Java still uses the handle. Running in finally also
				// covers a call that throws.
				global::System.GC.KeepAlive (context);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.api.workflow']/class[@name='RequestContext']/method[@name='registerListener' and count(parameter)=1 and parameter[1][@type='com.amazon.identity.auth.device.interactive.InteractiveListener&lt;?, ?, ?&gt;']]"
		[Register ("registerListener", "(Lcom/amazon/identity/auth/device/interactive/InteractiveListener;)V", "")]
		public unsafe void RegisterListener (global::Com.Amazon.Identity.Auth.Device.Interactive.IInteractiveListener listener)
		{
			const string __id = "registerListener.(Lcom/amazon/identity/auth/device/interactive/InteractiveListener;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// The explicit cast means a listener whose type is not a Java.Lang.Object subclass
				// throws InvalidCastException before any JNI call is made.
				__args [0] = new JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
				// InvokeAbstractVoidMethod dispatches virtually on the Java object, so whichever
				// Java implementation of registerListener the object has is the one that runs.
				_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
			} finally {
				global::System.GC.KeepAlive (listener);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.api.workflow']/class[@name='RequestContext']/method[@name='unregisterListener' and count(parameter)=1 and parameter[1][@type='com.amazon.identity.auth.device.interactive.InteractiveListener&lt;?, ?, ?&gt;']]"
		[Register ("unregisterListener", "(Lcom/amazon/identity/auth/device/interactive/InteractiveListener;)V", "")]
		public unsafe void UnregisterListener (global::Com.Amazon.Identity.Auth.Device.Interactive.IInteractiveListener listener)
		{
			const string __id = "unregisterListener.(Lcom/amazon/identity/auth/device/interactive/InteractiveListener;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
				// Uses the same packing and virtual dispatch as RegisterListener, with a null
				// listener again sent as Java null.
				_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
			} finally {
				global::System.GC.KeepAlive (listener);
			}
		}
	}
}
