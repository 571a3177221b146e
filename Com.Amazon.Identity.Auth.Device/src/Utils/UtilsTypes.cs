/*
 * Wraps two Java classes of the utils package. DefaultLibraryInfo follows the usual peer pattern:
 * one shared _members entry, a ThresholdType that reports its managed type, and a handle
 * constructor for wrapping existing Java objects. MAPConstants has only an internal constructor,
 * so nothing outside this assembly can derive from it, and because it is abstract it cannot be
 * created.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace Com.Amazon.Identity.Auth.Device.Utils {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.amazon.identity.auth.device.utils']/class[@name='DefaultLibraryInfo']"
	[global::Android.Runtime.Register ("com/amazon/identity/auth/device/utils/DefaultLibraryInfo", DoNotGenerateAcw=true)]
	public abstract partial class DefaultLibraryInfo : global::Java.Lang.Object {
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/utils/DefaultLibraryInfo", typeof (DefaultLibraryInfo));

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		protected DefaultLibraryInfo (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.amazon.identity.auth.device.utils']/class[@name='MAPConstants']"
	[global::Android.Runtime.Register ("com/amazon/identity/auth/device/utils/MAPConstants", DoNotGenerateAcw=true)]
	public abstract partial class MAPConstants : global::Java.Lang.Object {
		internal MAPConstants () {}
	}
}
