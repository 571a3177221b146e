/*
 * Binds two Java classes. AuthError derives from Java.Lang.Exception and so can be caught in
 * managed code like any other Java.Lang.Exception. AbstractRequest is abstract. Both expose
 * protected wrapping constructors, so unlike the sealed wrappers they can be subclassed from
 * managed code.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Amazon.Identity.Auth.Device {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.amazon.identity.auth.device']/class[@name='AuthError']"
	[global::Android.Runtime.Register ("com/amazon/identity/auth/device/AuthError", DoNotGenerateAcw=true)]
	public partial class AuthError : global::Java.Lang.Exception {
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/AuthError", typeof (AuthError));

		internal static IntPtr class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Supplies the Java class handle for calls that must bypass a managed subclass's override.
		/// AuthError is not sealed, so an instance's type can differ from ThresholdType.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Protected so that subclasses can wrap existing Java references; transfer decides whether
		/// the wrapper owns and releases the reference.
		/// </summary>
		protected AuthError (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.amazon.identity.auth.device']/class[@name='AbstractRequest']"
	[global::Android.Runtime.Register ("com/amazon/identity/auth/device/AbstractRequest", DoNotGenerateAcw=true)]
	public abstract partial class AbstractRequest : global::Java.Lang.Object {
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/AbstractRequest", typeof (AbstractRequest));

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		protected AbstractRequest (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}
}
