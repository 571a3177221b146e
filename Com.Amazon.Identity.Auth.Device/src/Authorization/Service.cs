/*
 * Exposes a Java enum to .NET as a managed peer: two static properties read the enum's constants
 * through JNI static field lookups, and ValueOf and Values call the Java static methods of the
 * same names. All JNI access goes through the shared _members table, which binds the Java class
 * name to this managed type. class_ref, ThresholdClass and ThresholdType read from that table so
 * the base class resolves calls against this Java class. The internal constructor wraps an
 * existing Java reference rather than creating a Java object.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Amazon.Identity.Auth.Device.Authorization {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.amazon.identity.auth.device.authorization']/class[@name='Service']"
	[global::Android.Runtime.Register ("com/amazon/identity/auth/device/authorization/Service", DoNotGenerateAcw=true)]
	public sealed class Service : global::Java.Lang.Enum {
		// Metadata.xml XPath field reference: path="/api/package[@name='com.amazon.identity.auth.device.authorization']/class[@name='Service']/field[@name='AUTHORIZATION']"
		[Register ("AUTHORIZATION")]
		public static global::Com.Amazon.Identity.Auth.Device.Authorization.Service Authorization {
			get {
				// The lookup key joins the Java field name with its JNI type signature.
				// TransferLocalRef hands the returned local reference to the wrapper, which takes
				// over releasing it.
				return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Authorization.Service> (_members.StaticFields.GetObjectValue ("AUTHORIZATION.Lcom/amazon/identity/auth/device/authorization/Service;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.amazon.identity.auth.device.authorization']/class[@name='Service']/field[@name='PANDA']"
		[Register ("PANDA")]
		public static global::Com.Amazon.Identity.Auth.Device.Authorization.Service Panda {
			get {
				// Same lookup as Authorization, keyed on the PANDA field instead.
				return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Authorization.Service> (_members.StaticFields.GetObjectValue ("PANDA.Lcom/amazon/identity/auth/device/authorization/Service;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		internal static new IntPtr class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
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
		/// Takes ownership of javaReference as the transfer argument directs; this is how
		/// references returned from JNI become managed wrappers.
		/// </summary>
		internal Service (IntPtr javaReference, JniHandleOwnership transfer)
			: base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.authorization']/class[@name='Service']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("valueOf", "(Ljava/lang/String;)Lcom/amazon/identity/auth/device/authorization/Service;", "")]
		public static unsafe global::Com.Amazon.Identity.Auth.Device.Authorization.Service ValueOf (string name)
		{
			// Converts the managed string into a Java string local reference. The finally block
			// deletes that reference whether the call returns or throws.
			IntPtr native_name = JNIEnv.NewString (name);
			try {
				// One stack-allocated argument slot matches the single String parameter in the
				// method signature.
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_name);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("valueOf.(Ljava/lang/String;)Lcom/amazon/identity/auth/device/authorization/Service;", __args);
				return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Authorization.Service> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_name);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.authorization']/class[@name='Service']/method[@name='values' and count(parameter)=0]"
		[Register ("values", "()[Lcom/amazon/identity/auth/device/authorization/Service;", "")]
		public static unsafe global::Com.Amazon.Identity.Auth.Device.Authorization.Service[] Values ()
		{
			// Passes null for the arguments because values() takes none. GetArray converts the
			// returned Java array into a managed array of Service wrappers.
			return (global::Com.Amazon.Identity.Auth.Device.Authorization.Service[]) JNIEnv.GetArray (_members.StaticMethods.InvokeObjectMethod ("values.()[Lcom/amazon/identity/auth/device/authorization/Service;", null).Handle, JniHandleOwnership.TransferLocalRef, typeof (global::Com.Amazon.Identity.Auth.Device.Authorization.Service));
		}

		/// <summary>
		/// Static, so every instance and every static member shares one lookup table for the Java
		/// class. The string must match the class's JNI name, or every field and method lookup
		/// fails.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/authorization/Service", typeof (Service));
	}
}
