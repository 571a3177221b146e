/*
 * Exposes a Java activity class to managed code as a subclass of Android.App.Activity, with every
 * JNI lookup going through the shared _members table declared at the end.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Amazon.Identity.Auth.Device.Authorization {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.amazon.identity.auth.device.authorization']/class[@name='AuthorizationActivity']"
	[global::Android.Runtime.Register ("com/amazon/identity/auth/device/authorization/AuthorizationActivity", DoNotGenerateAcw=true)]
	public class AuthorizationActivity : global::Android.App.Activity {
		/// <summary>
		/// JNI class handle of the Java type, read from _members on each access.
		/// </summary>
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
		/// Wraps a Java object that already exists, so no Java constructor runs; transfer says
		/// whether this peer takes over the passed reference.
		/// </summary>
		protected AuthorizationActivity (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.amazon.identity.auth.device.authorization']/class[@name='AuthorizationActivity']/constructor[@name='AuthorizationActivity' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe AuthorizationActivity () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A handle already attached during base construction means the Java object exists, so
			// the constructor stops here.
			if (Handle != IntPtr.Zero)
				return;

			// Passing GetType() lets a managed subclass create its own Java class; the handle is
			// adopted before FinishCreateInstance runs the Java constructor.
			JniObjectReference o = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			SetHandle (o.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/authorization/AuthorizationActivity", typeof (AuthorizationActivity));
	}
}
