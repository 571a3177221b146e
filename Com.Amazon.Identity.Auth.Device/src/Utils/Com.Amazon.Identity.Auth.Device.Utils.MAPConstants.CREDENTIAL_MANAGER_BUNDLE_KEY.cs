/*
 * Exposes a Java enum nested in the Java class MAPConstants as a sealed managed type with one
 * static property per constant, each fetched over JNI on every read. Member access runs through
 * the shared _members table, which resolves "name.descriptor" ids against the Java class.
 * GetObject wraps each constant through the internal constructor. The val string field is read and
 * written per instance, and ValueOf and Values call the enum's static Java methods. Local
 * references made for strings, arrays and results are released through TransferLocalRef or in
 * finally blocks.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Amazon.Identity.Auth.Device.Utils {

	/// <summary>
	/// The managed name flattens the $ nesting into one top-level type; Register keeps the real JNI
	/// name that lookups use.
	/// </summary>
	[global::Android.Runtime.Register ("com/amazon/identity/auth/device/utils/MAPConstants$CREDENTIAL_MANAGER_BUNDLE_KEY", DoNotGenerateAcw=true)]
	public sealed class MAPConstantsCREDENTIAL_MANAGER_BUNDLE_KEY : global::Java.Lang.Enum {

		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// ThresholdClass and ThresholdType give the base class this type's Java class and managed
		/// type, which it uses to tell this exact type from a managed subclass when it dispatches
		/// calls.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// The id strings below must match the Java field and method names and their JNI
		/// descriptors exactly, or the lookup fails at run time.
		/// </summary>
		internal static readonly Java.Interop.JniPeerMembers _members = new Android.Runtime.XAPeerMembers ("com/amazon/identity/auth/device/utils/MAPConstants$CREDENTIAL_MANAGER_BUNDLE_KEY", typeof (MAPConstantsCREDENTIAL_MANAGER_BUNDLE_KEY));

		/// <summary>
		/// Each property reads its Java static field on every access and wraps the result. There is
		/// no managed cache, so store the value in a local if you use it repeatedly.
		/// </summary>
		[Register ("APPS_WITH_PERMISSION_LIST")]
		public static global::Com.Amazon.Identity.Auth.Device.Utils.MAPConstantsCREDENTIAL_MANAGER_BUNDLE_KEY AppsWithPermissionList {
			get {
				// The id is the field name, a dot, then the descriptor L<class>;. TransferLocalRef
				// hands the local reference to GetObject, which frees it after wrapping.
				global::Com.Amazon.Identity.Auth.Device.Utils.MAPConstantsCREDENTIAL_MANAGER_BUNDLE_KEY __ret = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Utils.MAPConstantsCREDENTIAL_MANAGER_BUNDLE_KEY> (_members.StaticFields.GetObjectValue ("APPS_WITH_PERMISSION_LIST.Lcom/amazon/identity/auth/device/utils/MAPConstants$CREDENTIAL_MANAGER_BUNDLE_KEY;").Handle, JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}

		/// <summary>
		/// APPS_WITH_SCOPE_LIST and SCOPE_LIST are distinct constants. ValueOf takes the whole
		/// constant name, so ValueOf("SCOPE_LIST") returns ScopeList, not this one.
		/// </summary>
		[Register ("APPS_WITH_SCOPE_LIST")]
		public static global::Com.Amazon.Identity.Auth.Device.Utils.MAPConstantsCREDENTIAL_MANAGER_BUNDLE_KEY AppsWithScopeList {
			get {
				global::Com.Amazon.Identity.Auth.Device.Utils.MAPConstantsCREDENTIAL_MANAGER_BUNDLE_KEY __ret = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Utils.MAPConstantsCREDENTIAL_MANAGER_BUNDLE_KEY> (_members.StaticFields.GetObjectValue ("APPS_WITH_SCOPE_LIST.Lcom/amazon/identity/auth/device/utils/MAPConstants$CREDENTIAL_MANAGER_BUNDLE_KEY;").Handle, JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}

		[Register ("APP_ID")]
		public static global::Com.Amazon.Identity.Auth.Device.Utils.MAPConstantsCREDENTIAL_MANAGER_BUNDLE_KEY AppId {
			get {
				global::Com.Amazon.Identity.Auth.Device.Utils.MAPConstantsCREDENTIAL_MANAGER_BUNDLE_KEY __ret = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Utils.MAPConstantsCREDENTIAL_MANAGER_BUNDLE_KEY> (_members.StaticFields.GetObjectValue ("APP_ID.Lcom/amazon/identity/auth/device/utils/MAPConstants$CREDENTIAL_MANAGER_BUNDLE_KEY;").Handle, JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}

		[Register ("APP_VARIANT_ID")]
		public static global::Com.Amazon.Identity.Auth.Device.Utils.MAPConstantsCREDENTIAL_MANAGER_BUNDLE_KEY AppVariantId {
			get {
				global::Com.Amazon.Identity.Auth.Device.Utils.MAPConstantsCREDENTIAL_MANAGER_BUNDLE_KEY __ret = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Utils.MAPConstantsCREDENTIAL_MANAGER_BUNDLE_KEY> (_members.StaticFields.GetObjectValue ("APP_VARIANT_ID.Lcom/amazon/identity/auth/device/utils/MAPConstants$CREDENTIAL_MANAGER_BUNDLE_KEY;").Handle, JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}

		/// <summary>
		/// Equals calls Java equals, which for enum constants is identity, so
		/// HasPermission.Equals(HasScope) is false.
		/// </summary>
		[Register ("HAS_PERMISSION")]
		public static global::Com.Amazon.Identity.Auth.Device.Utils.MAPConstantsCREDENTIAL_MANAGER_BUNDLE_KEY HasPermission {
			get {
				global::Com.Amazon.Identity.Auth.Device.Utils.MAPConstantsCREDENTIAL_MANAGER_BUNDLE_KEY __ret = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Utils.MAPConstantsCREDENTIAL_MANAGER_BUNDLE_KEY> (_members.StaticFields.GetObjectValue ("HAS_PERMISSION.Lcom/amazon/identity/auth/device/utils/MAPConstants$CREDENTIAL_MANAGER_BUNDLE_KEY;").Handle, JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}

		[Register ("HAS_SCOPE")]
		public static global::Com.Amazon.Identity.Auth.Device.Utils.MAPConstantsCREDENTIAL_MANAGER_BUNDLE_KEY HasScope {
			get {
				global::Com.Amazon.Identity.Auth.Device.Utils.MAPConstantsCREDENTIAL_MANAGER_BUNDLE_KEY __ret = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Utils.MAPConstantsCREDENTIAL_MANAGER_BUNDLE_KEY> (_members.StaticFields.GetObjectValue ("HAS_SCOPE.Lcom/amazon/identity/auth/device/utils/MAPConstants$CREDENTIAL_MANAGER_BUNDLE_KEY;").Handle, JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}

		/// <summary>
		/// PACKAGE_NAME and PACKAGE_NAMES differ only by a trailing S, and ValueOf needs the exact
		/// name to pick the right one.
		/// </summary>
		[Register ("PACKAGE_NAME")]
		public static global::Com.Amazon.Identity.Auth.Device.Utils.MAPConstantsCREDENTIAL_MANAGER_BUNDLE_KEY PackageName {
			get {
				global::Com.Amazon.Identity.Auth.Device.Utils.MAPConstantsCREDENTIAL_MANAGER_BUNDLE_KEY __ret = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Utils.MAPConstantsCREDENTIAL_MANAGER_BUNDLE_KEY> (_members.StaticFields.GetObjectValue ("PACKAGE_NAME.Lcom/amazon/identity/auth/device/utils/MAPConstants$CREDENTIAL_MANAGER_BUNDLE_KEY;").Handle, JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}

		[Register ("PACKAGE_NAMES")]
		public static global::Com.Amazon.Identity.Auth.Device.Utils.MAPConstantsCREDENTIAL_MANAGER_BUNDLE_KEY PackageNames {
			get {
				global::Com.Amazon.Identity.Auth.Device.Utils.MAPConstantsCREDENTIAL_MANAGER_BUNDLE_KEY __ret = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Utils.MAPConstantsCREDENTIAL_MANAGER_BUNDLE_KEY> (_members.StaticFields.GetObjectValue ("PACKAGE_NAMES.Lcom/amazon/identity/auth/device/utils/MAPConstants$CREDENTIAL_MANAGER_BUNDLE_KEY;").Handle, JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}

		[Register ("PERMISSION_LIST")]
		public static global::Com.Amazon.Identity.Auth.Device.Utils.MAPConstantsCREDENTIAL_MANAGER_BUNDLE_KEY PermissionList {
			get {
				global::Com.Amazon.Identity.Auth.Device.Utils.MAPConstantsCREDENTIAL_MANAGER_BUNDLE_KEY __ret = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Utils.MAPConstantsCREDENTIAL_MANAGER_BUNDLE_KEY> (_members.StaticFields.GetObjectValue ("PERMISSION_LIST.Lcom/amazon/identity/auth/device/utils/MAPConstants$CREDENTIAL_MANAGER_BUNDLE_KEY;").Handle, JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}

		[Register ("SCOPE_LIST")]
		public static global::Com.Amazon.Identity.Auth.Device.Utils.MAPConstantsCREDENTIAL_MANAGER_BUNDLE_KEY ScopeList {
			get {
				global::Com.Amazon.Identity.Auth.Device.Utils.MAPConstantsCREDENTIAL_MANAGER_BUNDLE_KEY __ret = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Utils.MAPConstantsCREDENTIAL_MANAGER_BUNDLE_KEY> (_members.StaticFields.GetObjectValue ("SCOPE_LIST.Lcom/amazon/identity/auth/device/utils/MAPConstants$CREDENTIAL_MANAGER_BUNDLE_KEY;").Handle, JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}

		[Register ("USER_ID")]
		public static global::Com.Amazon.Identity.Auth.Device.Utils.MAPConstantsCREDENTIAL_MANAGER_BUNDLE_KEY UserId {
			get {
				global::Com.Amazon.Identity.Auth.Device.Utils.MAPConstantsCREDENTIAL_MANAGER_BUNDLE_KEY __ret = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Utils.MAPConstantsCREDENTIAL_MANAGER_BUNDLE_KEY> (_members.StaticFields.GetObjectValue ("USER_ID.Lcom/amazon/identity/auth/device/utils/MAPConstants$CREDENTIAL_MANAGER_BUNDLE_KEY;").Handle, JniHandleOwnership.TransferLocalRef);
				return __ret;
			}
		}

		/// <summary>
		/// Java instance field val on the constant. Java enum constants are shared single objects,
		/// so setting Val changes it for every user of that constant.
		/// </summary>
		[Register ("val")]
		public string Val {
			get {
				const string __id = "val.Ljava/lang/String;";

				var __v = _members.InstanceFields.GetObjectValue (__id, this);
				// GetString turns the Java string into a managed one, and TransferLocalRef frees
				// the local reference.
				return JNIEnv.GetString (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
			set {
				const string __id = "val.Ljava/lang/String;";

				// This local Java string is deleted in the finally block even when SetValue
				// throws.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					_members.InstanceFields.SetValue (__id, this, new JniObjectReference (native_value));
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// There is no public constructor; instances come only from GetObject wrapping references
		/// that Java returns.
		/// </summary>
		internal MAPConstantsCREDENTIAL_MANAGER_BUNDLE_KEY (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Calls the enum's Java valueOf, which needs the exact constant name, so "USER_ID" returns
		/// UserId. A name with no match makes Java throw IllegalArgumentException, which is raised
		/// in managed code.
		/// </summary>
		[Register ("valueOf", "(Ljava/lang/String;)Lcom/amazon/identity/auth/device/utils/MAPConstants$CREDENTIAL_MANAGER_BUNDLE_KEY;", "")]
		public static unsafe global::Com.Amazon.Identity.Auth.Device.Utils.MAPConstantsCREDENTIAL_MANAGER_BUNDLE_KEY ValueOf (string name)
		{
			IntPtr native_name = JNIEnv.NewString (name);
			try {
				const string __id = "valueOf.(Ljava/lang/String;)Lcom/amazon/identity/auth/device/utils/MAPConstants$CREDENTIAL_MANAGER_BUNDLE_KEY;";
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_name);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Utils.MAPConstantsCREDENTIAL_MANAGER_BUNDLE_KEY> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Runs whether valueOf returns or throws, so the local reference for the name
				// string is never left behind.
				JNIEnv.DeleteLocalRef (native_name);
			}
		}

		/// <summary>
		/// Java's values() returns a fresh array in declaration order. GetArray copies it into a
		/// managed array of wrappers and frees the Java array's local reference.
		/// </summary>
		[Register ("values", "()[Lcom/amazon/identity/auth/device/utils/MAPConstants$CREDENTIAL_MANAGER_BUNDLE_KEY;", "")]
		public static unsafe global::Com.Amazon.Identity.Auth.Device.Utils.MAPConstantsCREDENTIAL_MANAGER_BUNDLE_KEY[] Values ()
		{
			const string __id = "values.()[Lcom/amazon/identity/auth/device/utils/MAPConstants$CREDENTIAL_MANAGER_BUNDLE_KEY;";
			return (global::Com.Amazon.Identity.Auth.Device.Utils.MAPConstantsCREDENTIAL_MANAGER_BUNDLE_KEY[]) JNIEnv.GetArray (_members.StaticMethods.InvokeObjectMethod (__id, null).Handle, JniHandleOwnership.TransferLocalRef, typeof (global::Com.Amazon.Identity.Auth.Device.Utils.MAPConstantsCREDENTIAL_MANAGER_BUNDLE_KEY));
		}

	}
}
