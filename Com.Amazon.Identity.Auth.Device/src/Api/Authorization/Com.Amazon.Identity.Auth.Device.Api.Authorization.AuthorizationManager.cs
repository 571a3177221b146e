/*
 * Exposes static Java authorization calls to .NET by forwarding each one through JNI. Each static
 * method fills a small stack-allocated argument array in the order of the Java signature. Managed
 * wrappers become their Java handles, and null becomes a null reference. The Java method is then
 * invoked through the shared _members table, keyed by a "name.signature" string, and any returned
 * Java reference is wrapped as a managed object. GC.KeepAlive calls after the invocation keep the
 * argument wrappers reachable until Java has returned.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Amazon.Identity.Auth.Device.Api.Authorization {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.amazon.identity.auth.device.api.authorization']/class[@name='AuthorizationManager']"
	[global::Android.Runtime.Register ("com/amazon/identity/auth/device/api/authorization/AuthorizationManager", DoNotGenerateAcw=true)]
	public sealed class AuthorizationManager : global::Java.Lang.Object {

		/// <summary>
		/// Shared by every member of this class. It resolves the Java class from its JNI name and
		/// looks up method IDs by keys such as "getRegion.(Landroid/content/Context;)L…Region;",
		/// which names a method taking one Context and returning a Region.
		/// </summary>
		internal static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/api/authorization/AuthorizationManager", typeof (AuthorizationManager));

		/// <summary>
		/// Raw JNI handle of the Java class, read from _members. The 'new' hides the base class
		/// member of the same name.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Lets the Java.Lang.Object base class route its own JNI lookups through this class's
		/// table.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers => _members;

		/// <summary>
		/// Together with ThresholdType, this tells the base class which Java class and managed type
		/// this wrapper binds when it dispatches calls to Java.
		/// </summary>
		protected override IntPtr ThresholdClass => _members.JniPeerType.PeerReference.Handle;

		protected override global::System.Type ThresholdType => _members.ManagedPeerType;

		/// <summary>
		/// Used by the runtime to wrap a Java object that already exists, for example one returned
		/// from a JNI call. The transfer value says whether this wrapper takes over the JNI
		/// reference.
		/// </summary>
		internal AuthorizationManager (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.amazon.identity.auth.device.api.authorization']/class[@name='AuthorizationManager']/constructor[@name='AuthorizationManager' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe AuthorizationManager () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero handle means a Java object is already attached to this wrapper, so the
			// constructor returns early instead of creating a second Java instance.
			if (Handle != IntPtr.Zero)
				return;

			// JNI signature of the no-argument Java constructor; 'V' is the void return.
			const string __id = "()V";
			var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), null);
			// The handle is stored before FinishCreateInstance runs the Java constructor, so calls
			// made from that constructor can find this managed wrapper. TransferLocalRef hands the
			// local reference to the wrapper to manage.
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance (__id, this, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.api.authorization']/class[@name='AuthorizationManager']/method[@name='authorize' and count(parameter)=1 and parameter[1][@type='com.amazon.identity.auth.device.api.authorization.AuthorizeRequest']]"
		[Register ("authorize", "(Lcom/amazon/identity/auth/device/api/authorization/AuthorizeRequest;)V", "")]
		public static unsafe void Authorize (global::Com.Amazon.Identity.Auth.Device.Api.Authorization.AuthorizeRequest request)
		{
			// Key for a static method taking one AuthorizeRequest and returning nothing.
			const string __id = "authorize.(Lcom/amazon/identity/auth/device/api/authorization/AuthorizeRequest;)V";
			var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			// A null request is sent to Java as a null reference rather than rejected here, so the
			// Java side decides what happens.
			__args [0] = new JniArgumentValue ((request == null) ? IntPtr.Zero : ((global::Java.Lang.Object) request).Handle);
			_members.StaticMethods.InvokeVoidMethod (__id, __args);
			// Keeps request reachable until the Java call returns, so a collection cannot release
			// its handle mid-call.
			GC.KeepAlive (request);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.api.authorization']/class[@name='AuthorizationManager']/method[@name='getRegion' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
		[Register ("getRegion", "(Landroid/content/Context;)Lcom/amazon/identity/auth/device/api/authorization/Region;", "")]
		public static unsafe global::Com.Amazon.Identity.Auth.Device.Api.Authorization.Region GetRegion (global::Android.Content.Context context)
		{
			const string __id = "getRegion.(Landroid/content/Context;)Lcom/amazon/identity/auth/device/api/authorization/Region;";
			var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
			var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
			// Wraps the returned local reference as a managed Region that takes ownership of it.
			var __r = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Api.Authorization.Region> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			GC.KeepAlive (context);
			return __r;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.api.authorization']/class[@name='AuthorizationManager']/method[@name='getToken' and count(parameter)=3 and parameter[1][@type='android.content.Context'] and parameter[2][@type='com.amazon.identity.auth.device.api.authorization.Scope[]'] and parameter[3][@type='com.amazon.identity.auth.device.api.Listener']]"
		[Register ("getToken", "(Landroid/content/Context;[Lcom/amazon/identity/auth/device/api/authorization/Scope;Lcom/amazon/identity/auth/device/api/Listener;)V", "")]
		public static unsafe void GetToken (global::Android.Content.Context context, global::Com.Amazon.Identity.Auth.Device.Api.Authorization.IScope[] scopes, global::Com.Amazon.Identity.Auth.Device.Api.IListener listener)
		{
			const string __id = "getToken.(Landroid/content/Context;[Lcom/amazon/identity/auth/device/api/authorization/Scope;Lcom/amazon/identity/auth/device/api/Listener;)V";
			// JNI needs a Java array object rather than a .NET array, so the managed scopes are
			// placed into a new Java Scope[]. For example, two scopes become a two-element Java
			// array holding their handles.
			IntPtr native_scopes = global::Android.Runtime.JNIEnv.NewArray (scopes);
			try {
				var __args = stackalloc global::Java.Interop.JniArgumentValue [3];
				__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				__args [1] = new JniArgumentValue (native_scopes);
				__args [2] = new JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				// The finally block runs even when the Java call throws. Copy-back and release
				// only happen for a non-null scopes array.
				if (scopes != null) {
					// Copies the Java array's elements back into the managed array so any change
					// Java made is visible to the caller, then frees the local array reference.
					global::Android.Runtime.JNIEnv.CopyArray (native_scopes, scopes);
					global::Android.Runtime.JNIEnv.DeleteLocalRef (native_scopes);
					GC.KeepAlive (context);
					GC.KeepAlive (scopes);
					GC.KeepAlive (listener);
				}
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.api.authorization']/class[@name='AuthorizationManager']/method[@name='isSandboxMode' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
		[Register ("isSandboxMode", "(Landroid/content/Context;)Z", "")]
		public static unsafe bool IsSandboxMode (global::Android.Content.Context context)
		{
			const string __id = "isSandboxMode.(Landroid/content/Context;)Z";
			var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
			// The JNI boolean ('Z' in the signature) comes back as a .NET bool.
			var __rm = _members.StaticMethods.InvokeBooleanMethod (__id, __args);
			bool __r = __rm;
			GC.KeepAlive (context);
			return __r;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.api.authorization']/class[@name='AuthorizationManager']/method[@name='setRegion' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='com.amazon.identity.auth.device.api.authorization.Region']]"
		[Register ("setRegion", "(Landroid/content/Context;Lcom/amazon/identity/auth/device/api/authorization/Region;)V", "")]
		public static unsafe void SetRegion (global::Android.Content.Context context, global::Com.Amazon.Identity.Auth.Device.Api.Authorization.Region region)
		{
			const string __id = "setRegion.(Landroid/content/Context;Lcom/amazon/identity/auth/device/api/authorization/Region;)V";
			var __args = stackalloc global::Java.Interop.JniArgumentValue [2];
			__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
			__args [1] = new JniArgumentValue ((region == null) ? IntPtr.Zero : ((global::Java.Lang.Object) region).Handle);
			_members.StaticMethods.InvokeVoidMethod (__id, __args);
			GC.KeepAlive (context);
			GC.KeepAlive (region);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.api.authorization']/class[@name='AuthorizationManager']/method[@name='setSandboxMode' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='boolean']]"
		[Register ("setSandboxMode", "(Landroid/content/Context;Z)V", "")]
		public static unsafe void SetSandboxMode (global::Android.Content.Context context, bool useSandbox)
		{
			const string __id = "setSandboxMode.(Landroid/content/Context;Z)V";
			var __args = stackalloc global::Java.Interop.JniArgumentValue [2];
			__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
			// A bool goes to Java as a plain JNI value with no handle, so only context needs
			// keeping alive afterwards.
			__args [1] = new JniArgumentValue (useSandbox);
			_members.StaticMethods.InvokeVoidMethod (__id, __args);
			GC.KeepAlive (context);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.api.authorization']/class[@name='AuthorizationManager']/method[@name='signOut' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='com.amazon.identity.auth.device.api.Listener']]"
		[Register ("signOut", "(Landroid/content/Context;Lcom/amazon/identity/auth/device/api/Listener;)V", "")]
		public static unsafe void SignOut (global::Android.Content.Context context, global::Com.Amazon.Identity.Auth.Device.Api.IListener listener)
		{
			const string __id = "signOut.(Landroid/content/Context;Lcom/amazon/identity/auth/device/api/Listener;)V";
			var __args = stackalloc global::Java.Interop.JniArgumentValue [2];
			__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
			__args [1] = new JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
			_members.StaticMethods.InvokeVoidMethod (__id, __args);
			GC.KeepAlive (context);
			GC.KeepAlive (listener);
		}

	}
}
