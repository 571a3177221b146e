/*
 * Exposes a Java error class to .NET as a managed peer derived from the AuthError binding. The
 * static _members table binds to the Java class by its JNI name, and the overriding properties
 * hand that table to the binding runtime.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Amazon.Identity.Auth.Device {

	[global::Android.Runtime.Register ("com/amazon/identity/auth/device/InvalidTokenAuthError", DoNotGenerateAcw=true)]
	public class InvalidTokenAuthError : global::Com.Amazon.Identity.Auth.Device.AuthError {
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

		protected InvalidTokenAuthError (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		[global::Android.Runtime.Register (".ctor", "(Ljava/lang/String;)V", "")]
		public unsafe InvalidTokenAuthError (string? detailMessage) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero handle means a Java peer already exists for this object, so returning
			// early avoids creating a second one.
			if (Handle != IntPtr.Zero)
				return;

			var native_detailMessage = global::Android.Runtime.JNIEnv.NewString (detailMessage);
			try {
				var __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_detailMessage);
				// Create the Java object for the runtime type, take ownership of its local
				// reference, then run the Java constructor with the message.
				var __r = _members.InstanceMethods.StartCreateInstance ("(Ljava/lang/String;)V", GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Ljava/lang/String;)V", this, __args);
			} finally {
				// Runs even if construction throws, so the temporary Java string reference is
				// always released.
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_detailMessage);
			}
		}

		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/InvalidTokenAuthError", typeof (InvalidTokenAuthError));
	}
}
