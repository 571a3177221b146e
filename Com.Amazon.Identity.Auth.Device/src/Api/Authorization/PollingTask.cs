/*
 * Wraps a Java class as a managed peer so C# code can create it and invoke its run method through
 * JNI. The constructor turns seven managed arguments into a JNI argument array, creates the Java
 * object and binds its handle to this instance. Run forwards to the Java method through the static
 * _members table. n_Run, reached through GetRunHandler, lets Java calls to run come back into the
 * managed Run.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Amazon.Identity.Auth.Device.Api.Authorization
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.amazon.identity.auth.device.api.authorization']/class[@name='PollingTask']"
	[global::Android.Runtime.Register ("com/amazon/identity/auth/device/api/authorization/PollingTask", DoNotGenerateAcw=true)]
	public class PollingTask : global::Java.Lang.Object, global::Java.Lang.IRunnable {
		/// <summary>
		/// The JNI class reference for the bound Java class, read from the peer type held in
		/// _members.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// The runtime compares this class and ThresholdType with the actual instance type to tell
		/// a plain wrapper from a managed subclass.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java object; transfer states whether this peer takes over the given
		/// reference or leaves it with the caller.
		/// </summary>
		protected PollingTask (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.amazon.identity.auth.device.api.authorization']/class[@name='PollingTask']/constructor[@name='PollingTask' and count(parameter)=7 and parameter[1][@type='com.amazon.identity.auth.device.endpoint.ServerCommunication'] and parameter[2][@type='com.amazon.identity.auth.device.api.authorization.GetTokenListener'] and parameter[3][@type='com.amazon.identity.auth.device.dataobject.CodePair'] and parameter[4][@type='java.util.concurrent.ScheduledExecutorService'] and parameter[5][@type='android.content.Context'] and parameter[6][@type='com.amazon.identity.auth.device.dataobject.AppInfo'] and parameter[7][@type='java.lang.String']]"
		[global::Android.Runtime.Register (".ctor", "(Lcom/amazon/identity/auth/device/endpoint/ServerCommunication;Lcom/amazon/identity/auth/device/api/authorization/GetTokenListener;Lcom/amazon/identity/auth/device/dataobject/CodePair;Ljava/util/concurrent/ScheduledExecutorService;Landroid/content/Context;Lcom/amazon/identity/auth/device/dataobject/AppInfo;Ljava/lang/String;)V", "")]
		public unsafe PollingTask (global::Com.Amazon.Identity.Auth.Device.Endpoint.ServerCommunication serverCommunication, global::Com.Amazon.Identity.Auth.Device.Api.Authorization.GetTokenListener listener, global::Com.Amazon.Identity.Auth.Device.Dataobject.CodePair codePair, global::Java.Util.Concurrent.IScheduledExecutorService executorService, global::Android.Content.Context context, global::Com.Amazon.Identity.Auth.Device.Dataobject.AppInfo appinfo, string scopeString) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero handle means a Java object is already bound to this peer, and creating
			// another would leave one of the two unreferenced.
			if (Handle != IntPtr.Zero)
				return;

			// The string becomes a JNI local reference, which must be freed in the finally block.
			IntPtr native_scopeString = JNIEnv.NewString (scopeString);
			try {
				// The seven slots must follow the order of the signature string exactly, or Java
				// would receive mismatched arguments.
				JniArgumentValue* __args = stackalloc JniArgumentValue [7];
				// A null managed argument is passed as IntPtr.Zero, which Java sees as null.
				__args [0] = new JniArgumentValue ((serverCommunication == null) ? IntPtr.Zero : ((global::Java.Lang.Object) serverCommunication).Handle);
				__args [1] = new JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
				__args [2] = new JniArgumentValue ((codePair == null) ? IntPtr.Zero : ((global::Java.Lang.Object) codePair).Handle);
				__args [3] = new JniArgumentValue ((executorService == null) ? IntPtr.Zero : ((global::Java.Lang.Object) executorService).Handle);
				__args [4] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				__args [5] = new JniArgumentValue ((appinfo == null) ? IntPtr.Zero : ((global::Java.Lang.Object) appinfo).Handle);
				__args [6] = new JniArgumentValue (native_scopeString);
				// GetType() is passed so that a managed subclass can be created as its own Java
				// class rather than this base class.
				var __r = _members.InstanceMethods.StartCreateInstance ("(Lcom/amazon/identity/auth/device/endpoint/ServerCommunication;Lcom/amazon/identity/auth/device/api/authorization/GetTokenListener;Lcom/amazon/identity/auth/device/dataobject/CodePair;Ljava/util/concurrent/ScheduledExecutorService;Landroid/content/Context;Lcom/amazon/identity/auth/device/dataobject/AppInfo;Ljava/lang/String;)V", GetType (), __args);
				// TransferLocalRef hands the new local reference to this peer, which then owns its
				// lifetime.
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				// Finishes construction with the same signature and arguments once the handle is
				// set.
				_members.InstanceMethods.FinishCreateInstance ("(Lcom/amazon/identity/auth/device/endpoint/ServerCommunication;Lcom/amazon/identity/auth/device/api/authorization/GetTokenListener;Lcom/amazon/identity/auth/device/dataobject/CodePair;Ljava/util/concurrent/ScheduledExecutorService;Landroid/content/Context;Lcom/amazon/identity/auth/device/dataobject/AppInfo;Ljava/lang/String;)V", this, __args);
			} finally {
				// The finally block frees the string reference even when construction throws.
				JNIEnv.DeleteLocalRef (native_scopeString);
				// Only raw handles were passed, so these calls keep the managed wrappers from
				// being collected before the JNI call returns.
				GC.KeepAlive (serverCommunication);
				GC.KeepAlive (listener);
				GC.KeepAlive (codePair);
				GC.KeepAlive (executorService);
				GC.KeepAlive (context);
				GC.KeepAlive (appinfo);
			}
		}

		/// <summary>
		/// Cached delegate that Java's run is bound to, shared by every instance.
		/// </summary>
		static Delegate cb_run;
#pragma warning disable 0169
		static Delegate GetRunHandler ()
		{
			// Built on the first request and reused afterwards; there is no locking around the
			// check.
			if (cb_run == null)
				cb_run = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_Run);
			return cb_run;
		}

		static void n_Run (IntPtr jnienv, IntPtr native__this)
		{
			// Looks up the peer for the Java object without taking ownership, so the Java side
			// keeps its reference.
			global::Com.Amazon.Identity.Auth.Device.Api.Authorization.PollingTask __this = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Api.Authorization.PollingTask> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Run is virtual, so a managed override handles the call.
			__this.Run ();
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.api.authorization']/class[@name='PollingTask']/method[@name='run' and count(parameter)=0]"
		[global::Android.Runtime.Register ("run", "()V", "GetRunHandler")]
		public virtual unsafe void Run ()
		{
			// The method is called virtually with no arguments, so a Java subclass override of run
			// is the one that runs.
			_members.InstanceMethods.InvokeVirtualVoidMethod ("run.()V", this, null);
		}

		/// <summary>
		/// A single member table per type caches the class and method lookups that every member
		/// above uses.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/api/authorization/PollingTask", typeof (PollingTask));
	}
}
