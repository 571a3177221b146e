/*
 * Presents a Java AuthorizeResult to managed code as a sealed, read-only wrapper. Every property
 * and method makes a new JNI call on the Java object and converts what comes back. Nothing is
 * cached on the managed side, so each read reflects the Java object at that moment. All calls go
 * through the static _members table, which is keyed by the Java class name. The type also
 * implements Android's IParcelable, so it can be written into a Parcel and rebuilt through the
 * Java CREATOR.
 */
using System;
using System.Text;
using Android.Runtime;
using Java.Interop;

namespace Com.Amazon.Identity.Auth.Device.Api.Authorization {
	[global::Android.Runtime.Register ("com/amazon/identity/auth/device/api/authorization/AuthorizeResult", DoNotGenerateAcw=true)]
	public sealed class AuthorizeResult : global::Java.Lang.Object, global::Android.OS.IParcelable {

		/// <summary>
		/// Reads the Java static CREATOR field on every access. TransferLocalRef hands the returned
		/// local reference to the wrapper so that it gets released.
		/// </summary>
		[global::Android.Runtime.Register ("CREATOR")]
		public static global::Android.OS.IParcelableCreator Creator {
			get {
				var __v = _members.StaticFields.GetObjectValue ("CREATOR.Landroid/os/Parcelable$Creator;");
				return global::Java.Lang.Object.GetObject<global::Android.OS.IParcelableCreator> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Raw handle of the Java class, taken from the cached peer type instead of being looked up
		/// again.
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
		/// No public constructor exists, so callers outside the assembly only receive instances
		/// built around an existing Java reference.
		/// </summary>
		internal AuthorizeResult (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		public unsafe string AccessToken {
			[global::Android.Runtime.Register ("getAccessToken", "()Ljava/lang/String;", "")]
			get {
				// Calls getAccessToken on the Java object and copies the returned java.lang.String
				// into a managed string; TransferLocalRef frees the local reference afterward.
				// AuthorizationCode, ClientId and RedirectURI below follow the same pattern with
				// their own getters.
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod ("getAccessToken.()Ljava/lang/String;", this, null);
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		public unsafe string AuthorizationCode {
			[global::Android.Runtime.Register ("getAuthorizationCode", "()Ljava/lang/String;", "")]
			get {
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod ("getAuthorizationCode.()Ljava/lang/String;", this, null);
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		public unsafe string ClientId {
			[global::Android.Runtime.Register ("getClientId", "()Ljava/lang/String;", "")]
			get {
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod ("getClientId.()Ljava/lang/String;", this, null);
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		public unsafe string RedirectURI {
			[global::Android.Runtime.Register ("getRedirectURI", "()Ljava/lang/String;", "")]
			get {
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod ("getRedirectURI.()Ljava/lang/String;", this, null);
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		public unsafe global::Com.Amazon.Identity.Auth.Device.Api.Authorization.User User {
			[global::Android.Runtime.Register ("getUser", "()Lcom/amazon/identity/auth/device/api/authorization/User;", "")]
			get {
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod ("getUser.()Lcom/amazon/identity/auth/device/api/authorization/User;", this, null);
				// Wraps the Java User returned by getUser in a managed User, and takes ownership
				// of the local reference so that it is released.
				return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Api.Authorization.User> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		[global::Android.Runtime.Register ("describeContents", "()I", "")]
		public unsafe int DescribeContents ()
		{
			// The count comes straight from the Java describeContents, with no managed adjustment.
			int __ret = _members.InstanceMethods.InvokeAbstractInt32Method ("describeContents.()I", this, null);
			return __ret;
		}

		[global::Android.Runtime.Register ("writeToParcel", "(Landroid/os/Parcel;I)V", "")]
		public unsafe void WriteToParcel (global::Android.OS.Parcel dest, [global::Android.Runtime.GeneratedEnum] global::Android.OS.ParcelableWriteFlags flags)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue ((dest == null) ? IntPtr.Zero : ((global::Java.Lang.Object) dest).Handle);
			// Flags cross JNI as a plain int. For example, ParcelableWriteFlags.ReturnValue
			// travels as 1.
			__args [1] = new JniArgumentValue ((int) flags);
			_members.InstanceMethods.InvokeAbstractVoidMethod ("writeToParcel.(Landroid/os/Parcel;I)V", this, __args);
			// dest is the only argument whose handle was taken above, so it alone must stay
			// reachable until the Java call returns.
			GC.KeepAlive (dest);
		}

		internal static readonly Java.Interop.JniPeerMembers _members = new Android.Runtime.XAPeerMembers ("com/amazon/identity/auth/device/api/authorization/AuthorizeResult", typeof (AuthorizeResult));

	}
}
