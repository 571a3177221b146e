/*
 * Wraps a Java value object that holds a user code and a verification URI. The public constructor
 * converts both managed strings to Java strings and builds the Java object. It frees those
 * temporary string references in a finally block, whether or not creation succeeded. Both
 * properties call the Java getters virtually. The n_ bridges let Java calls to those getters reach
 * managed subclasses that override the properties.
 */
using System;

using Android.Runtime;
using Java.Interop;

namespace Com.Amazon.Identity.Auth.Device.Api.Authorization
{
	[global::Android.Runtime.Register ("com/amazon/identity/auth/device/api/authorization/CodePairResult", DoNotGenerateAcw=true)]
	public class CodePairResult : global::Java.Lang.Object
	{
		/// <summary>
		/// Per-class table of the JNI class reference and method IDs used by the constructor and
		/// both getters.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/api/authorization/CodePairResult", typeof (CodePairResult));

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

		protected CodePairResult (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Builds the Java object from two managed strings; the earlier-handle check skips creation
		/// when the Java object already exists and this peer is only being attached to it.
		/// </summary>
		[Register (".ctor", "(Ljava/lang/String;Ljava/lang/String;)V", "")]
		public unsafe CodePairResult (string userCode, string verificationUri) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			// Each NewString call yields a local reference that this constructor owns, so both are
			// deleted below once the Java constructor has used them.
			IntPtr native_userCode = global::Android.Runtime.JNIEnv.NewString (userCode);
			IntPtr native_verificationUri = global::Android.Runtime.JNIEnv.NewString (verificationUri);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_userCode);
				__args [1] = new JniArgumentValue (native_verificationUri);
				var __r = _members.InstanceMethods.StartCreateInstance ("(Ljava/lang/String;Ljava/lang/String;)V", GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Ljava/lang/String;Ljava/lang/String;)V", this, __args);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_userCode);
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_verificationUri);
			}
		}

		/// <summary>
		/// Cached bridge delegate for getUserCode, built once on first request and then reused.
		/// </summary>
		static Delegate cb_getUserCode;
#pragma warning disable 0169
		static Delegate GetGetUserCodeHandler ()
		{
			if (cb_getUserCode == null)
				cb_getUserCode = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetUserCode);
			return cb_getUserCode;
		}

		/// <summary>
		/// Runs when Java calls getUserCode on an object backed by a managed subclass: it reads the
		/// managed property and returns a new Java string as the method result.
		/// </summary>
		static IntPtr n_GetUserCode (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Amazon.Identity.Auth.Device.Api.Authorization.CodePairResult __this = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Api.Authorization.CodePairResult> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.UserCode);
		}
#pragma warning restore 0169

		/// <summary>
		/// Calls the Java getter through virtual dispatch; TransferLocalRef lets the conversion
		/// release the returned local reference after the managed string is built.
		/// </summary>
		public virtual unsafe string UserCode {
			[Register ("getUserCode", "()Ljava/lang/String;", "GetGetUserCodeHandler")]
			get {
				const string __id = "getUserCode.()Ljava/lang/String;";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		/// <summary>
		/// Same cache, bridge and getter pattern as UserCode, for the verification URI.
		/// </summary>
		static Delegate cb_getVerificationUri;
#pragma warning disable 0169
		static Delegate GetGetVerificationUriHandler ()
		{
			if (cb_getVerificationUri == null)
				cb_getVerificationUri = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetVerificationUri);
			return cb_getVerificationUri;
		}

		static IntPtr n_GetVerificationUri (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Amazon.Identity.Auth.Device.Api.Authorization.CodePairResult __this = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Api.Authorization.CodePairResult> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.VerificationUri);
		}
#pragma warning restore 0169

		public virtual unsafe string VerificationUri {
			[Register ("getVerificationUri", "()Ljava/lang/String;", "GetGetVerificationUriHandler")]
			get {
				const string __id = "getVerificationUri.()Ljava/lang/String;";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

	}
}
