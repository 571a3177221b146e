/*
 * Exposes another Java enum nested in MAPConstants as a sealed managed type with one constant
 * property, AuthzParams. As in the other bundle-key types, _members resolves each
 * "name.descriptor" id against the Java class. Instances are only wrapped from references that
 * Java returns, and each call releases the local references it creates.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Amazon.Identity.Auth.Device.Utils {

	/// <summary>
	/// The nested Java class $SERVICE_BUNDLE_KEY is flattened into a top-level managed name;
	/// Register holds the exact JNI name used for lookups.
	/// </summary>
	[global::Android.Runtime.Register ("com/amazon/identity/auth/device/utils/MAPConstants$SERVICE_BUNDLE_KEY", DoNotGenerateAcw=true)]
	public sealed class MAPConstantsSERVICE_BUNDLE_KEY : global::Java.Lang.Enum {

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

		internal static readonly Java.Interop.JniPeerMembers _members = new Android.Runtime.XAPeerMembers ("com/amazon/identity/auth/device/utils/MAPConstants$SERVICE_BUNDLE_KEY", typeof (MAPConstantsSERVICE_BUNDLE_KEY));

		/// <summary>
		/// Read from the AUTHZ_PARAMS static field on every access; ValueOf("AUTHZ_PARAMS") yields
		/// the same constant.
		/// </summary>
		[Register ("AUTHZ_PARAMS")]
		public static global::Com.Amazon.Identity.Auth.Device.Utils.MAPConstantsSERVICE_BUNDLE_KEY AuthzParams {
			get {
				global::Com.Amazon.Identity.Auth.Device.Utils.MAPConstantsSERVICE_BUNDLE_KEY __ret = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Utils.MAPConstantsSERVICE_BUNDLE_KEY> (_members.StaticFields.GetObjectValue ("AUTHZ_PARAMS.Lcom/amazon/identity/auth/device/utils/MAPConstants$SERVICE_BUNDLE_KEY;").Handle, JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}

		/// <summary>
		/// Java string field on each constant. Java enum constants are shared single objects, so a
		/// write is seen by all code holding AuthzParams.
		/// </summary>
		[Register ("val")]
		public string Val {
			get {
				const string __id = "val.Ljava/lang/String;";

				var __v = _members.InstanceFields.GetObjectValue (__id, this);
				return JNIEnv.GetString (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
			set {
				const string __id = "val.Ljava/lang/String;";

				// Local Java string for the new value, released in finally even if the field write
				// throws.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					_members.InstanceFields.SetValue (__id, this, new JniObjectReference (native_value));
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		internal MAPConstantsSERVICE_BUNDLE_KEY (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// An exact, case-sensitive name lookup in Java; a name that is not a constant, such as
		/// "authz_params", makes Java throw IllegalArgumentException.
		/// </summary>
		[Register ("valueOf", "(Ljava/lang/String;)Lcom/amazon/identity/auth/device/utils/MAPConstants$SERVICE_BUNDLE_KEY;", "")]
		public static unsafe global::Com.Amazon.Identity.Auth.Device.Utils.MAPConstantsSERVICE_BUNDLE_KEY ValueOf (string name)
		{
			IntPtr native_name = JNIEnv.NewString (name);
			try {
				const string __id = "valueOf.(Ljava/lang/String;)Lcom/amazon/identity/auth/device/utils/MAPConstants$SERVICE_BUNDLE_KEY;";
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_name);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Utils.MAPConstantsSERVICE_BUNDLE_KEY> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_name);
			}
		}

		/// <summary>
		/// Returns a new managed array copied from Java's values(), so callers may modify it
		/// freely.
		/// </summary>
		[Register ("values", "()[Lcom/amazon/identity/auth/device/utils/MAPConstants$SERVICE_BUNDLE_KEY;", "")]
		public static unsafe global::Com.Amazon.Identity.Auth.Device.Utils.MAPConstantsSERVICE_BUNDLE_KEY[] Values ()
		{
			const string __id = "values.()[Lcom/amazon/identity/auth/device/utils/MAPConstants$SERVICE_BUNDLE_KEY;";
			return (global::Com.Amazon.Identity.Auth.Device.Utils.MAPConstantsSERVICE_BUNDLE_KEY[]) JNIEnv.GetArray (_members.StaticMethods.InvokeObjectMethod (__id, null).Handle, JniHandleOwnership.TransferLocalRef, typeof (global::Com.Amazon.Identity.Auth.Device.Utils.MAPConstantsSERVICE_BUNDLE_KEY));
		}

	}
}
