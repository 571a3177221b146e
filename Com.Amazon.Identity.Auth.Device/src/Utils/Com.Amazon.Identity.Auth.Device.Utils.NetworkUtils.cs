/*
 * Exposes three static Java methods that each take an int response code and return a boolean. The
 * test itself runs in Java; these wrappers only pass the value through JNI and return the result.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Amazon.Identity.Auth.Device.Utils {
	[Register ("com/amazon/identity/auth/device/utils/NetworkUtils", DoNotGenerateAcw=true)]
	public class NetworkUtils : global::Java.Lang.Object {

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

		internal static readonly Java.Interop.JniPeerMembers _members = new Android.Runtime.XAPeerMembers ("com/amazon/identity/auth/device/utils/NetworkUtils", typeof (NetworkUtils));

		/// <summary>
		/// Protected, so managed code cannot create NetworkUtils directly; only subclasses and
		/// runtime wrapping of Java references use it.
		/// </summary>
		protected NetworkUtils (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		[Register ("hasReceived200", "(I)Z", "")]
		public static unsafe bool HasReceived200 (int responseCode)
		{
			const string __id = "hasReceived200.(I)Z";
			// One stack slot holds the int argument; no Java reference is created, so nothing
			// needs releasing.
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (responseCode);
			bool __rm = _members.StaticMethods.InvokeBooleanMethod (__id, __args);
			return __rm;
		}

		[Register ("hasReceived300", "(I)Z", "")]
		public static unsafe bool HasReceived300 (int responseCode)
		{
			// Same call as HasReceived200, against the Java method hasReceived300; Java decides
			// which codes count.
			const string __id = "hasReceived300.(I)Z";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (responseCode);
			bool __rm = _members.StaticMethods.InvokeBooleanMethod (__id, __args);
			return __rm;
		}

		[Register ("hasReceived500", "(I)Z", "")]
		public static unsafe bool HasReceived500 (int responseCode)
		{
			const string __id = "hasReceived500.(I)Z";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (responseCode);
			bool __rm = _members.StaticMethods.InvokeBooleanMethod (__id, __args);
			return __rm;
		}
	}
}
