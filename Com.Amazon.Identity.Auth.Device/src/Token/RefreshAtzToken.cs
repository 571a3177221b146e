/*
 * Wraps the Java class com/amazon/identity/auth/device/token/RefreshAtzToken for .NET. The
 * Register attribute ties the two types together. The static _members gives Java.Interop the
 * class's peer data. The handle constructor lets the runtime wrap a Java object that already
 * exists. No Java members of the class are exposed.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace Com.Amazon.Identity.Auth.Device.Token {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.amazon.identity.auth.device.token']/class[@name='RefreshAtzToken']"
	[global::Android.Runtime.Register ("com/amazon/identity/auth/device/token/RefreshAtzToken", DoNotGenerateAcw=true)]
	public partial class RefreshAtzToken : global::Java.Lang.Object {
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/token/RefreshAtzToken", typeof (RefreshAtzToken));

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		protected RefreshAtzToken (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}
}
