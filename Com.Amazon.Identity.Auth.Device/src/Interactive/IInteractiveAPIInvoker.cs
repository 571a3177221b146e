/*
 * Wraps a Java object that implements the InteractiveAPI interface so managed code can use it as
 * IInteractiveAPI. The constructor checks that the handle is of the right type. It then holds the
 * object's concrete Java class in a global reference. RequestType looks up getRequestType on that
 * class once, caches the method ID in the instance and calls it through JNI. In the other
 * direction, n_GetRequestType finds the managed peer for a Java caller and returns its string as a
 * new Java string. Dispose releases the class reference before disposing the base object.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Amazon.Identity.Auth.Device.Interactive
{
	/// <java-name>
	/// com/amazon/identity/auth/device/interactive/InteractiveAPI
	/// </java-name>
	[global::Android.Runtime.Register ("com/amazon/identity/auth/device/interactive/InteractiveAPI", DoNotGenerateAcw=true)]
	internal class IInteractiveAPIInvoker : global::Java.Lang.Object, IInteractiveAPI {
		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		IntPtr class_ref;

		public static new IInteractiveAPI GetObject (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IInteractiveAPI> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			// Runs inside the base-constructor argument, so a handle of the wrong Java type is
			// rejected before the peer takes it. The exception message names the object's actual
			// Java class.
			if (!global::Android.Runtime.JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new global::System.InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						global::Android.Runtime.JNIEnv.GetClassNameFromInstance (handle), "com.amazon.identity.auth.device.interactive.InteractiveAPI"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				global::Android.Runtime.JNIEnv.DeleteGlobalRef (this.class_ref);
			// Cleared so that a second Dispose does not delete the same global reference again.
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IInteractiveAPIInvoker (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// The local class reference is valid only for the current JNI frame. It is promoted to
			// a global reference that lives until Dispose, and then the local one is freed.
			IntPtr local_ref = global::Android.Runtime.JNIEnv.GetObjectClass (Handle);
			this.class_ref = global::Android.Runtime.JNIEnv.NewGlobalRef (local_ref);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (local_ref);
		}

		static Delegate cb_getRequestType;
#pragma warning disable 0169
		static Delegate GetGetRequestTypeHandler ()
		{
			if (cb_getRequestType == null)
				cb_getRequestType = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetRequestType);
			return cb_getRequestType;
		}

		static IntPtr n_GetRequestType (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Amazon.Identity.Auth.Device.Interactive.IInteractiveAPI __this = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Interactive.IInteractiveAPI> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.RequestType);
		}
#pragma warning restore 0169

		IntPtr id_getRequestType;
		public string RequestType {
			get {
				// Zero means the ID has not been looked up yet. The lookup uses the object's
				// concrete class, not the interface class.
				if (id_getRequestType == IntPtr.Zero)
					id_getRequestType = JNIEnv.GetMethodID (class_ref, "getRequestType", "()Ljava/lang/String;");
				// TransferLocalRef lets GetString free the returned local reference after it
				// copies the text.
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getRequestType), global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			}
		}

		internal static new readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/amazon/identity/auth/device/interactive/InteractiveAPI", typeof (IInteractiveAPIInvoker));
	}
}
