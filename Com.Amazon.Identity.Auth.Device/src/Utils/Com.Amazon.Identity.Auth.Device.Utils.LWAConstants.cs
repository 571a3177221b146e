/*
 * Exposes a Java class of string constants and two Java enums nested in it, so managed code can
 * read them. The three string constants are C# consts held in managed code and are read without
 * any JNI call. Each enum constant, its val field, valueOf and values go through JNI on every use,
 * via that type's shared _members table, which looks up a "name.descriptor" id on the Java class.
 * Enum instances are never built from managed code; Java returns them and the internal (IntPtr,
 * JniHandleOwnership) constructor wraps them. Every local reference a call creates is released,
 * either through TransferLocalRef or by DeleteLocalRef in a finally block.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Amazon.Identity.Auth.Device.Utils {
	/// <summary>
	/// Binds this type to the named Java class; DoNotGenerateAcw marks that the Java class already
	/// exists, so no Java wrapper class is made for it.
	/// </summary>
	[Register ("com/amazon/identity/auth/device/utils/LWAConstants", DoNotGenerateAcw=true)]
	public sealed class LWAConstants : global::Java.Lang.Object {

		/// <summary>
		/// Register names the Java field this const mirrors. A C# const is copied into each calling
		/// assembly at build time, so callers see a change only after they are rebuilt.
		/// </summary>
		[Register ("AUTHORIZE_REQUEST_TYPE")]
		public const string AuthorizeRequestType = (string) "com.amazon.identity.auth.device.authorization.request.authorize";

		/// <summary>
		/// ConstantPrefix is the leading part of AuthorizeRequestType, so a StartsWith check
		/// against it also matches that request type.
		/// </summary>
		[Register ("CONSTANT_PREFIX")]
		public const string ConstantPrefix = (string) "com.amazon.identity.auth.device.authorization";

		[Register ("INTERACTIVE_REQUEST_TYPE_KEY")]
		public const string InteractiveRequestTypeKey = (string) "InteractiveRequestType";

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

		/// <summary>
		/// Built once, on first use of the type. Every field read and method call in this class
		/// passes its id string to this table, which resolves it against the Java class.
		/// </summary>
		internal static readonly Java.Interop.JniPeerMembers _members = new Android.Runtime.XAPeerMembers ("com/amazon/identity/auth/device/utils/LWAConstants", typeof (LWAConstants));

		/// <summary>
		/// Wraps a Java object that already exists; transfer says whether this peer takes over the
		/// given reference or leaves it with the caller.
		/// </summary>
		internal LWAConstants (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		[Register (".ctor", "()V", "")]
		public unsafe LWAConstants () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// If the base constructor left a handle in place, the Java object already exists, so
			// the constructor stops here instead of making a second one.
			if (Handle != IntPtr.Zero)
				return;

			// Begins creating the Java object for the actual runtime type from the ()V signature;
			// FinishCreateInstance completes it.
			var __r = _members.InstanceMethods.StartCreateInstance ("()V", this.GetType (), null);
			// The handle must be set before FinishCreateInstance, which acts on this peer's Java
			// object. TransferLocalRef lets the peer take over the local reference so that it does
			// not leak.
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		/// <summary>
		/// Managed view of a Java enum nested in LWAConstants, where $ in the JNI name marks the
		/// nesting. It uses its own _members table, not the outer class's.
		/// </summary>
		[global::Android.Runtime.Register ("com/amazon/identity/auth/device/utils/LWAConstants$AUTHORIZE_BUNDLE_KEY", DoNotGenerateAcw=true)]
		public sealed class AUTHORIZE_BUNDLE_KEY : global::Java.Lang.Enum {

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

			internal static readonly Java.Interop.JniPeerMembers _members = new Android.Runtime.XAPeerMembers ("com/amazon/identity/auth/device/utils/LWAConstants$AUTHORIZE_BUNDLE_KEY", typeof (AUTHORIZE_BUNDLE_KEY));

			/// <summary>
			/// Each read fetches the static REGION field over JNI and wraps it; nothing is cached
			/// here, so code that uses it often can keep it in a local.
			/// </summary>
			[Register ("REGION")]
			public static global::Com.Amazon.Identity.Auth.Device.Utils.LWAConstants.AUTHORIZE_BUNDLE_KEY Region {
				get {
					// The id is the field name, a dot, then the JNI type descriptor. GetObject
					// wraps the returned local reference, and TransferLocalRef frees that
					// reference once it is wrapped.
					global::Com.Amazon.Identity.Auth.Device.Utils.LWAConstants.AUTHORIZE_BUNDLE_KEY __ret = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Utils.LWAConstants.AUTHORIZE_BUNDLE_KEY> (_members.StaticFields.GetObjectValue ("REGION.Lcom/amazon/identity/auth/device/utils/LWAConstants$AUTHORIZE_BUNDLE_KEY;").Handle, JniHandleOwnership.TransferLocalRef);
					return __ret;
				}
			}

			/// <summary>
			/// Equals on these wrappers calls Java equals, which for enum constants is identity, so
			/// RETURN_ACCESS_TOKEN never equals REGION.
			/// </summary>
			[Register ("RETURN_ACCESS_TOKEN")]
			public static global::Com.Amazon.Identity.Auth.Device.Utils.LWAConstants.AUTHORIZE_BUNDLE_KEY ReturnAccessToken {
				get {
					global::Com.Amazon.Identity.Auth.Device.Utils.LWAConstants.AUTHORIZE_BUNDLE_KEY __ret = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Utils.LWAConstants.AUTHORIZE_BUNDLE_KEY> (_members.StaticFields.GetObjectValue ("RETURN_ACCESS_TOKEN.Lcom/amazon/identity/auth/device/utils/LWAConstants$AUTHORIZE_BUNDLE_KEY;").Handle, JniHandleOwnership.TransferLocalRef);
					return __ret;
				}
			}

			[Register ("SHOW_PROGRESS")]
			public static global::Com.Amazon.Identity.Auth.Device.Utils.LWAConstants.AUTHORIZE_BUNDLE_KEY ShowProgress {
				get {
					global::Com.Amazon.Identity.Auth.Device.Utils.LWAConstants.AUTHORIZE_BUNDLE_KEY __ret = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Utils.LWAConstants.AUTHORIZE_BUNDLE_KEY> (_members.StaticFields.GetObjectValue ("SHOW_PROGRESS.Lcom/amazon/identity/auth/device/utils/LWAConstants$AUTHORIZE_BUNDLE_KEY;").Handle, JniHandleOwnership.TransferLocalRef);
					return __ret;
				}
			}

			/// <summary>
			/// ValueOf("STAGE") returns this same constant, because valueOf matches the Java
			/// constant name and not the val string.
			/// </summary>
			[Register ("STAGE")]
			public static global::Com.Amazon.Identity.Auth.Device.Utils.LWAConstants.AUTHORIZE_BUNDLE_KEY Stage {
				get {
					global::Com.Amazon.Identity.Auth.Device.Utils.LWAConstants.AUTHORIZE_BUNDLE_KEY __ret = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Utils.LWAConstants.AUTHORIZE_BUNDLE_KEY> (_members.StaticFields.GetObjectValue ("STAGE.Lcom/amazon/identity/auth/device/utils/LWAConstants$AUTHORIZE_BUNDLE_KEY;").Handle, JniHandleOwnership.TransferLocalRef);
					return __ret;
				}
			}

			/// <summary>
			/// Java instance field val on each constant. Java enum constants are single shared
			/// objects, so a value written through this setter is seen by every holder of that
			/// constant.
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

					// NewString makes a local Java string; the finally block frees it even when
					// SetValue throws.
					IntPtr native_value = JNIEnv.NewString (value);
					try {
						_members.InstanceFields.SetValue (__id, this, new JniObjectReference (native_value));
					} finally {
						JNIEnv.DeleteLocalRef (native_value);
					}
				}
			}

			/// <summary>
			/// The only way instances appear: GetObject calls this constructor when wrapping a
			/// constant that Java returned, and there is no public constructor.
			/// </summary>
			internal AUTHORIZE_BUNDLE_KEY (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			/// <summary>
			/// Calls Java's valueOf with the exact constant name, so "REGION" returns Region. An
			/// unknown name makes Java throw IllegalArgumentException, which reaches managed code
			/// as a Java exception.
			/// </summary>
			[Register ("valueOf", "(Ljava/lang/String;)Lcom/amazon/identity/auth/device/utils/LWAConstants$AUTHORIZE_BUNDLE_KEY;", "")]
			public static unsafe global::Com.Amazon.Identity.Auth.Device.Utils.LWAConstants.AUTHORIZE_BUNDLE_KEY ValueOf (string name)
			{
				IntPtr native_name = JNIEnv.NewString (name);
				try {
					const string __id = "valueOf.(Ljava/lang/String;)Lcom/amazon/identity/auth/device/utils/LWAConstants$AUTHORIZE_BUNDLE_KEY;";
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_name);
					var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
					return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Utils.LWAConstants.AUTHORIZE_BUNDLE_KEY> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					JNIEnv.DeleteLocalRef (native_name);
				}
			}

			/// <summary>
			/// Java's values() returns a new array in declaration order. GetArray copies it into a
			/// managed array of wrappers and frees the Java array reference.
			/// </summary>
			[Register ("values", "()[Lcom/amazon/identity/auth/device/utils/LWAConstants$AUTHORIZE_BUNDLE_KEY;", "")]
			public static unsafe global::Com.Amazon.Identity.Auth.Device.Utils.LWAConstants.AUTHORIZE_BUNDLE_KEY[] Values ()
			{
				const string __id = "values.()[Lcom/amazon/identity/auth/device/utils/LWAConstants$AUTHORIZE_BUNDLE_KEY;";
				return (global::Com.Amazon.Identity.Auth.Device.Utils.LWAConstants.AUTHORIZE_BUNDLE_KEY[]) JNIEnv.GetArray (_members.StaticMethods.InvokeObjectMethod (__id, null).Handle, JniHandleOwnership.TransferLocalRef, typeof (global::Com.Amazon.Identity.Auth.Device.Utils.LWAConstants.AUTHORIZE_BUNDLE_KEY));
			}

		}

		/// <summary>
		/// A second nested Java enum, built the same way as AUTHORIZE_BUNDLE_KEY with its own
		/// member table; it exposes only one constant property.
		/// </summary>
		[global::Android.Runtime.Register ("com/amazon/identity/auth/device/utils/LWAConstants$PROFILE_BUNDLE_KEY", DoNotGenerateAcw=true)]
		public sealed class PROFILE_BUNDLE_KEY : global::Java.Lang.Enum {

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

			internal static readonly Java.Interop.JniPeerMembers _members = new Android.Runtime.XAPeerMembers ("com/amazon/identity/auth/device/utils/LWAConstants$PROFILE_BUNDLE_KEY", typeof (PROFILE_BUNDLE_KEY));

			[Register ("FAIL_ON_INSUFFICIENT_SCOPE")]
			public static global::Com.Amazon.Identity.Auth.Device.Utils.LWAConstants.PROFILE_BUNDLE_KEY FailOnInsufficientScope {
				get {
					global::Com.Amazon.Identity.Auth.Device.Utils.LWAConstants.PROFILE_BUNDLE_KEY __ret = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Utils.LWAConstants.PROFILE_BUNDLE_KEY> (_members.StaticFields.GetObjectValue ("FAIL_ON_INSUFFICIENT_SCOPE.Lcom/amazon/identity/auth/device/utils/LWAConstants$PROFILE_BUNDLE_KEY;").Handle, JniHandleOwnership.TransferLocalRef);
					return __ret;
				}
			}

			[Register ("val")]
			public string Val {
				get {
					const string __id = "val.Ljava/lang/String;";

					var __v = _members.InstanceFields.GetObjectValue (__id, this);
					return JNIEnv.GetString (__v.Handle, JniHandleOwnership.TransferLocalRef);
				}
				set {
					const string __id = "val.Ljava/lang/String;";

					IntPtr native_value = JNIEnv.NewString (value);
					try {
						_members.InstanceFields.SetValue (__id, this, new JniObjectReference (native_value));
					} finally {
						JNIEnv.DeleteLocalRef (native_value);
					}
				}
			}

			internal PROFILE_BUNDLE_KEY (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			/// <summary>
			/// The lookup is exact and case-sensitive, so "fail_on_insufficient_scope" matches no
			/// constant and Java throws.
			/// </summary>
			[Register ("valueOf", "(Ljava/lang/String;)Lcom/amazon/identity/auth/device/utils/LWAConstants$PROFILE_BUNDLE_KEY;", "")]
			public static unsafe global::Com.Amazon.Identity.Auth.Device.Utils.LWAConstants.PROFILE_BUNDLE_KEY ValueOf (string name)
			{
				IntPtr native_name = JNIEnv.NewString (name);
				try {
					const string __id = "valueOf.(Ljava/lang/String;)Lcom/amazon/identity/auth/device/utils/LWAConstants$PROFILE_BUNDLE_KEY;";
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_name);
					var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
					return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Utils.LWAConstants.PROFILE_BUNDLE_KEY> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					JNIEnv.DeleteLocalRef (native_name);
				}
			}

			/// <summary>
			/// Each call builds a fresh Java array and a fresh managed array, so a caller may
			/// change the result without affecting other calls.
			/// </summary>
			[Register ("values", "()[Lcom/amazon/identity/auth/device/utils/LWAConstants$PROFILE_BUNDLE_KEY;", "")]
			public static unsafe global::Com.Amazon.Identity.Auth.Device.Utils.LWAConstants.PROFILE_BUNDLE_KEY[] Values ()
			{
				const string __id = "values.()[Lcom/amazon/identity/auth/device/utils/LWAConstants$PROFILE_BUNDLE_KEY;";
				return (global::Com.Amazon.Identity.Auth.Device.Utils.LWAConstants.PROFILE_BUNDLE_KEY[]) JNIEnv.GetArray (_members.StaticMethods.InvokeObjectMethod (__id, null).Handle, JniHandleOwnership.TransferLocalRef, typeof (global::Com.Amazon.Identity.Auth.Device.Utils.LWAConstants.PROFILE_BUNDLE_KEY));
			}

		}
	}
}
