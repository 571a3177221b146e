/*
 * Binds two Java helper classes and, in a second namespace, the Java AuthorizationListener
 * interface. Both classes follow the same pattern: a per-type JniPeerMembers table, ThresholdType
 * reporting the managed type, and a protected constructor that adopts an existing Java reference.
 * The interface's Register attribute names the invoker that wraps Java objects implementing it.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace Com.Amazon.Identity.Auth.Device.Authorization {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.amazon.identity.auth.device.authorization']/class[@name='AuthorizationHelper']"
	[global::Android.Runtime.Register ("com/amazon/identity/auth/device/authorization/AuthorizationHelper", DoNotGenerateAcw=true)]
	public partial class AuthorizationHelper : global::Java.Lang.Object {
		/// <summary>
		/// Keyed by the JNI class name, written with slashes between package parts. A mistyped name
		/// would make the class lookup fail the first time the table is used.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/authorization/AuthorizationHelper", typeof (AuthorizationHelper));

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Protected rather than internal, so a managed subclass may extend this class. For such a
		/// subclass, the instance's type differs from ThresholdType.
		/// </summary>
		protected AuthorizationHelper (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.amazon.identity.auth.device.authorization']/class[@name='ThirdPartyServiceHelper']"
	[global::Android.Runtime.Register ("com/amazon/identity/auth/device/authorization/ThirdPartyServiceHelper", DoNotGenerateAcw=true)]
	public partial class ThirdPartyServiceHelper : global::Java.Lang.Object {
		/// <summary>
		/// Same table layout as AuthorizationHelper, but bound to its own Java class.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/authorization/ThirdPartyServiceHelper", typeof (ThirdPartyServiceHelper));

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		protected ThirdPartyServiceHelper (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}
}

namespace Com.Amazon.Identity.Auth.Device.Authorization.Api {

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.amazon.identity.auth.device.authorization.api']/interface[@name='AuthorizationListener']"
	[Register ("com/amazon/identity/auth/device/authorization/api/AuthorizationListener", "", "Com.Amazon.Identity.Auth.Device.Authorization.Api.IAuthorizationListenerInvoker")]
	public partial interface IAuthorizationListener : IJavaObject, IJavaPeerable {
	}
}
