/*
 * Binds the sealed Java RequestSourceFragmentWrapper class, a request source built around an
 * Android Fragment, so managed code can create one and call it. It uses the same calling code as
 * the context wrapper but has no n_ callbacks or connector delegates. Its Register attributes name
 * no handler, so nothing here routes Java calls back into managed code. Each getter or method
 * calls Java through _members with a name-plus-signature key, after the constructor has created
 * the Java object.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Amazon.Identity.Auth.Device.Interactive
{
	/// <java-name>
	/// com/amazon/identity/auth/device/interactive/RequestSourceFragmentWrapper
	/// </java-name>
	[global::Android.Runtime.Register ("com/amazon/identity/auth/device/interactive/RequestSourceFragmentWrapper", DoNotGenerateAcw=true)]
	public sealed class RequestSourceFragmentWrapper : global::Java.Lang.Object, global::Com.Amazon.Identity.Auth.Device.Interactive.IRequestSource {
		internal static IntPtr class_ref {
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
		/// Internal, so outside code cannot wrap raw handles with it. The transfer value decides
		/// who owns the reference.
		/// </summary>
		internal RequestSourceFragmentWrapper (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.amazon.identity.auth.device.interactive']/class[@name='RequestSourceFragmentWrapper']/constructor[@name='RequestSourceFragmentWrapper' and count(parameter)=1 and parameter[1][@type='android.app.Fragment']]"
		[global::Android.Runtime.RegisterAttribute (".ctor", "(Landroid/app/Fragment;)V", "")]
		public unsafe RequestSourceFragmentWrapper (global::Android.App.Fragment fragment) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Skips creation when the handle is already set, so an existing Java object is not
			// replaced.
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((fragment == null) ? IntPtr.Zero : ((global::Java.Lang.Object) fragment).Handle);
			// Creates the Java object for the given fragment. SetHandle then takes ownership of
			// the new local reference before FinishCreateInstance completes the creation.
			var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/app/Fragment;)V", ((object) this).GetType (), __args);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("(Landroid/app/Fragment;)V", this, __args);
			// Keeps the fragment's wrapper alive through the JNI calls so its handle stays valid.
			GC.KeepAlive (fragment);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.interactive']/class[@name='RequestSourceFragmentWrapper']/method[@name='getBackingObject' and count(parameter)=0]"
		public unsafe global::Java.Lang.Object BackingObject {
			[global::Android.Runtime.Register ("getBackingObject", "()Ljava/lang/Object;", "")]
			get {
				const string __id = "getBackingObject.()Ljava/lang/Object;";
				// The abstract-style call always dispatches virtually on the Java object. Since
				// the class is sealed, there is no managed override to account for.
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
				// The returned local reference is handed to the wrapper. A null result yields
				// null.
				return global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.interactive']/class[@name='RequestSourceFragmentWrapper']/method[@name='getContext' and count(parameter)=0]"
		public unsafe global::Android.Content.Context Context {
			[global::Android.Runtime.Register ("getContext", "()Landroid/content/Context;", "")]
			get {
				const string __id = "getContext.()Landroid/content/Context;";
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
				// TransferLocalRef passes the returned reference to the new Context wrapper, which
				// becomes responsible for it.
				return global::Java.Lang.Object.GetObject<global::Android.Content.Context> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.interactive']/class[@name='RequestSourceFragmentWrapper']/method[@name='getInteractiveState' and count(parameter)=0]"
		public unsafe global::Com.Amazon.Identity.Auth.Device.Interactive.IInteractiveState InteractiveState {
			[global::Android.Runtime.Register ("getInteractiveState", "()Lcom/amazon/identity/auth/device/interactive/InteractiveState;", "")]
			get {
				const string __id = "getInteractiveState.()Lcom/amazon/identity/auth/device/interactive/InteractiveState;";
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
				// Typed as the interface, so a Java result without a managed peer is wrapped in
				// IInteractiveStateInvoker.
				return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Interactive.IInteractiveState> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.interactive']/class[@name='RequestSourceFragmentWrapper']/method[@name='isHookNeededOnUIResume' and count(parameter)=0]"
		public unsafe bool IsHookNeededOnUIResume {
			[global::Android.Runtime.Register ("isHookNeededOnUIResume", "()Z", "")]
			get {
				const string __id = "isHookNeededOnUIResume.()Z";
				// The boolean comes back by value, so there is no reference to release.
				var __rm = _members.InstanceMethods.InvokeAbstractBooleanMethod (__id, this, null);
				return __rm;
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.interactive']/class[@name='RequestSourceFragmentWrapper']/method[@name='onStartRequest' and count(parameter)=1 and parameter[1][@type='com.amazon.identity.auth.device.interactive.InteractiveRequestRecord']]"
		[global::Android.Runtime.Register ("onStartRequest", "(Lcom/amazon/identity/auth/device/interactive/InteractiveRequestRecord;)V", "")]
		public unsafe void OnStartRequest (global::Com.Amazon.Identity.Auth.Device.Interactive.InteractiveRequestRecord request)
		{
			const string __id = "onStartRequest.(Lcom/amazon/identity/auth/device/interactive/InteractiveRequestRecord;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// Null becomes a zero handle, which Java receives as a null argument.
			__args [0] = new JniArgumentValue ((request == null) ? IntPtr.Zero : ((global::Java.Lang.Object) request).Handle);
			_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
			// Holds the request's wrapper until the call returns so its handle is not released
			// mid-call.
			GC.KeepAlive (request);
		}

		/// <summary>
		/// Java class name and managed type through which the constructor and every member above
		/// are resolved.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/interactive/RequestSourceFragmentWrapper", typeof (RequestSourceFragmentWrapper));
	}
}
