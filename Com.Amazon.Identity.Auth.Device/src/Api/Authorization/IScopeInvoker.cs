/*
 * Makes a Java Scope object usable through the managed IScope interface. Reading Name or ScopeData
 * calls the Java getter using a method ID that is looked up on first use and kept per instance.
 * That lookup uses the object's class, which is held as a global reference from construction until
 * Dispose. The static n_ callbacks serve the other direction: they let Java call getName and
 * getScopeData on a managed IScope implementation and get back Java references built from its
 * values.
 */
using System;
using Android.Runtime;

namespace Com.Amazon.Identity.Auth.Device.Api.Authorization {
	[global::Android.Runtime.Register ("com/amazon/identity/auth/device/api/authorization/Scope", DoNotGenerateAcw=true)]
	internal class IScopeInvoker : global::Java.Lang.Object, IScope {
		/// <summary>
		/// Global reference to this object's own Java class, used for method-ID lookups. It is
		/// created in the constructor and released in Dispose.
		/// </summary>
		IntPtr class_ref;

		static Delegate cb_getName;
#pragma warning disable 0169
		static Delegate GetGetNameHandler ()
		{
			if (cb_getName == null)
				cb_getName = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetName);
			return cb_getName;
		}

		static IntPtr n_GetName (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Amazon.Identity.Auth.Device.Api.Authorization.IScope __this = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Api.Authorization.IScope> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// NewString creates a Java copy of the managed string, and Java receives it as
			// getName's return value.
			return JNIEnv.NewString (__this.Name);
		}
#pragma warning restore 0169

		IntPtr id_getName;
		public unsafe string Name {
			get {
				// The method ID is resolved once per instance and reused afterward; zero marks it
				// as not yet looked up.
				if (id_getName == IntPtr.Zero)
					id_getName = JNIEnv.GetMethodID (class_ref, "getName", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getName), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_getScopeData;
#pragma warning disable 0169
		static Delegate GetGetScopeDataHandler ()
		{
			if (cb_getScopeData == null)
				cb_getScopeData = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetScopeData);
			return cb_getScopeData;
		}

		static IntPtr n_GetScopeData (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Amazon.Identity.Auth.Device.Api.Authorization.IScope __this = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Api.Authorization.IScope> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Hands Java a local reference to the Java object behind the returned JSONObject.
			return JNIEnv.ToLocalJniHandle (__this.ScopeData);
		}
#pragma warning restore 0169

		IntPtr id_getScopeData;
		public unsafe global::Org.Json.JSONObject ScopeData {
			get {
				if (id_getScopeData == IntPtr.Zero)
					id_getScopeData = JNIEnv.GetMethodID (class_ref, "getScopeData", "()Lorg/json/JSONObject;");
				return global::Java.Lang.Object.GetObject<global::Org.Json.JSONObject> (JNIEnv.CallObjectMethod  (Handle, id_getScopeData), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Static table for the Scope type itself; Validate checks incoming handles against the
		/// class it holds.
		/// </summary>
		internal static readonly Java.Interop.JniPeerMembers _members = new Android.Runtime.XAPeerMembers ("com/amazon/identity/auth/device/api/authorization/Scope", typeof (IScopeInvoker));
		static IntPtr java_class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override Java.Interop.JniPeerMembers JniPeerMembers {
			get {
				return _members;
			}
		}

		protected override IntPtr ThresholdClass {
			// Returns the per-instance class reference, not the Scope class, so the value becomes
			// zero after Dispose.
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}
		public static global::Com.Amazon.Identity.Auth.Device.Api.Authorization.IScope GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Api.Authorization.IScope> (handle, transfer);
		}

		/// <summary>
		/// Runs before the base constructor receives the handle. A Java object that is not a Scope
		/// is therefore rejected with an InvalidCastException, naming its actual class, before any
		/// wrapper state exists.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.amazon.identity.auth.device.api.authorization.Scope"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// Zeroing the field after the delete makes a repeated Dispose skip the delete instead
			// of freeing the same global reference twice.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IScopeInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference. It is promoted to a global one so it
			// outlives this call, and the local one is then deleted.
			IntPtr __class = JNIEnv.GetObjectClass (Handle);
			class_ref = JNIEnv.NewGlobalRef (__class);
			JNIEnv.DeleteLocalRef (__class);
		}
	}
}
