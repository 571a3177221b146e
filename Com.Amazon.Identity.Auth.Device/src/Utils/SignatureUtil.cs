/*
 * Gives C# access to a Java certificate helper class through JNI: one static property fetches a
 * built-in public certificate, and one static method parses raw bytes into a Certificate. Every
 * call goes through the shared _members table. For parsing, the managed bytes are copied into a
 * new Java array and passed as the single argument. The returned local reference is handed to the
 * managed Certificate wrapper, and the Java array is then copied back and released.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Amazon.Identity.Auth.Device.Utils {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.amazon.identity.auth.device.utils']/class[@name='SignatureUtil']"
	[global::Android.Runtime.Register ("com/amazon/identity/auth/device/utils/SignatureUtil", DoNotGenerateAcw=true)]
	public sealed class SignatureUtil : global::Java.Lang.Object {

		/// <summary>
		/// Raw JNI class handle, taken from the shared member table, for callers that need the Java
		/// class itself.
		/// </summary>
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
		/// Used when wrapping a Java object that already exists, without creating a new one.
		/// </summary>
		internal SignatureUtil (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		[Register (".ctor", "()V", "")]
		public unsafe SignatureUtil () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero handle means a Java object is already bound, so no second instance is
			// created.
			if (Handle != IntPtr.Zero)
				return;

			JniObjectReference __r = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			// The new local reference is adopted before the no-argument Java constructor is
			// finished, so the peer is linked to its Java object first.
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		public static unsafe global::Java.Security.Cert.Certificate AmazonPublicCertificate {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.utils']/class[@name='SignatureUtil']/method[@name='getAmazonPublicCertificate' and count(parameter)=0]"
			[Register ("getAmazonPublicCertificate", "()Ljava/security/cert/Certificate;", "")]
			get {
				// Static call with no arguments; the returned local reference is owned by the
				// wrapper from here on.
				return global::Java.Lang.Object.GetObject<global::Java.Security.Cert.Certificate> (_members.StaticMethods.InvokeObjectMethod ("getAmazonPublicCertificate.()Ljava/security/cert/Certificate;", null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.utils']/class[@name='SignatureUtil']/method[@name='getCertificateFromByteArray' and count(parameter)=1 and parameter[1][@type='byte[]']]"
		[Register ("getCertificateFromByteArray", "([B)Ljava/security/cert/Certificate;", "")]
		public static unsafe global::Java.Security.Cert.Certificate GetCertificateFromByteArray (byte[] certificateBytes)
		{
			const string __id = "getCertificateFromByteArray.([B)Ljava/security/cert/Certificate;";
			IntPtr native_certificateBytes = JNIEnv.NewArray (certificateBytes);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_certificateBytes);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::Java.Security.Cert.Certificate> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				if (certificateBytes != null) {
					// Copies back any changes Java made to the bytes, then frees the temporary
					// Java array; this is skipped when the input was null.
					JNIEnv.CopyArray (native_certificateBytes, certificateBytes);
					JNIEnv.DeleteLocalRef (native_certificateBytes);
				}
				// Keeps the managed array reachable until the native call and copy-back are done.
				global::System.GC.KeepAlive (certificateBytes);
			}
		}

		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/utils/SignatureUtil", typeof (SignatureUtil));
	}
}
