/*
 * Wraps an existing Java object of the com/amazon/identity/auth/device/utils/DefaultLibraryInfo
 * class as a concrete managed peer, so C# code can hold such instances; it only adopts handles and
 * reports its own JNI member table.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Amazon.Identity.Auth.Device.Utils {
	[global::Android.Runtime.RegisterAttribute ("com/amazon/identity/auth/device/utils/DefaultLibraryInfo", DoNotGenerateAcw=true)]
	internal class DefaultLibraryInfoInvoker : global::Com.Amazon.Identity.Auth.Device.Utils.DefaultLibraryInfo {
		/// <summary>
		/// Only binds an existing Java reference; transfer says whether this wrapper takes over the
		/// local reference or leaves it to the caller.
		/// </summary>
		public DefaultLibraryInfoInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
		{
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/utils/DefaultLibraryInfo", typeof (DefaultLibraryInfoInvoker));
	}
}
