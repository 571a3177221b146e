/*
 * Binds four Java data classes, AppInfo, AuthorizationToken, CodePair and Scope, as thin wrappers
 * that expose no Java methods. Each keeps its own JniPeerMembers table, reports its managed type
 * as ThresholdType, and has a protected constructor adopting an existing Java reference. Their
 * values therefore arrive from Java and can be passed back unchanged. This Scope binds a different
 * Java class from the one behind the IScope interface in the authorization API.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace Com.Amazon.Identity.Auth.Device.Dataobject {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.amazon.identity.auth.device.dataobject']/class[@name='AppInfo']"
	[global::Android.Runtime.Register ("com/amazon/identity/auth/device/dataobject/AppInfo", DoNotGenerateAcw=true)]
	public partial class AppInfo : global::Java.Lang.Object {
		/// <summary>
		/// Static and readonly, so it is created once and shared by every AppInfo wrapper. A
		/// subclass that declares its own table hides this one.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/dataobject/AppInfo", typeof (AppInfo));

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// A managed subclass passes its Java reference here. With TransferLocalRef the wrapper
		/// releases the local reference; with DoNotTransfer the caller keeps it.
		/// </summary>
		protected AppInfo (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.amazon.identity.auth.device.dataobject']/class[@name='AuthorizationToken']"
	[global::Android.Runtime.Register ("com/amazon/identity/auth/device/dataobject/AuthorizationToken", DoNotGenerateAcw=true)]
	public partial class AuthorizationToken : global::Java.Lang.Object {
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/dataobject/AuthorizationToken", typeof (AuthorizationToken));

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		protected AuthorizationToken (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.amazon.identity.auth.device.dataobject']/class[@name='CodePair']"
	[global::Android.Runtime.Register ("com/amazon/identity/auth/device/dataobject/CodePair", DoNotGenerateAcw=true)]
	public partial class CodePair : global::Java.Lang.Object {
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/dataobject/CodePair", typeof (CodePair));

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		protected CodePair (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.amazon.identity.auth.device.dataobject']/class[@name='Scope']"
	[global::Android.Runtime.Register ("com/amazon/identity/auth/device/dataobject/Scope", DoNotGenerateAcw=true)]
	public partial class Scope : global::Java.Lang.Object {
		/// <summary>
		/// Registered under the dataobject package, which keeps it apart from the authorization
		/// API's Scope interface that IScope binds.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/dataobject/Scope", typeof (Scope));

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		protected Scope (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}
}
