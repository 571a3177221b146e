/*
 * Lets .NET code call a Java object that stores, queries, removes and counts URIs under string
 * request IDs. Instance fetches the shared Java object through a static call. Every other member
 * is an instance call that marshals its arguments into JNI values, invokes the Java method by name
 * and signature through _members, and releases any temporary references in a finally block.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Amazon.Identity.Auth.Device {

	[global::Android.Runtime.Register ("com/amazon/identity/auth/device/ResponseManager", DoNotGenerateAcw=true)]
	public sealed class ResponseManager : global::Java.Lang.Object {
		internal static new IntPtr class_ref {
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
		/// Used by the binding runtime to wrap a Java reference that already exists, such as the
		/// one returned by getInstance.
		/// </summary>
		internal ResponseManager (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe ResponseManager () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero handle means the Java peer is already attached, so no second Java object
			// is created.
			if (Handle != IntPtr.Zero)
				return;

			var __r = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/ResponseManager", typeof (ResponseManager));
		public static unsafe global::Com.Amazon.Identity.Auth.Device.ResponseManager Instance {
			[global::Android.Runtime.Register ("getInstance", "()Lcom/amazon/identity/auth/device/ResponseManager;", "")]
			get {
				const string __id = "getInstance.()Lcom/amazon/identity/auth/device/ResponseManager;";
				// A static call, so no instance is passed; the result is a local reference.
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
				return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.ResponseManager> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		[global::Android.Runtime.Register ("hasPendingResponseForRequest", "(Ljava/lang/String;)Z", "")]
		public unsafe bool HasPendingResponseForRequest (string? requestId)
		{
			const string __id = "hasPendingResponseForRequest.(Ljava/lang/String;)Z";
			// NewString creates a local reference that the finally block deletes, even when the
			// Java call throws.
			var native_requestId = global::Android.Runtime.JNIEnv.NewString (requestId);
			try {
				var __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_requestId);
				var __rm = _members.InstanceMethods.InvokeAbstractBooleanMethod (__id, this, __args);
				return __rm;
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_requestId);
			}
		}

		[global::Android.Runtime.Register ("putPendingResponse", "(Ljava/lang/String;Landroid/net/Uri;)V", "")]
		public unsafe void PutPendingResponse (string? requestId, global::Android.Net.Uri? responseUri)
		{
			const string __id = "putPendingResponse.(Ljava/lang/String;Landroid/net/Uri;)V";
			var native_requestId = global::Android.Runtime.JNIEnv.NewString (requestId);
			try {
				var __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_requestId);
				// A null Uri becomes a null Java reference; otherwise the wrapper's existing
				// handle is passed without copying the object.
				__args [1] = new JniArgumentValue (responseUri == null ? IntPtr.Zero : ((global::Java.Lang.Object) responseUri).Handle);
				_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_requestId);
				// Keeps the Uri wrapper reachable until the call returns, so its handle is not
				// released while Java is still using it.
				GC.KeepAlive (responseUri);
			}
		}

		[global::Android.Runtime.Register ("removePendingResponse", "(Ljava/lang/String;)Landroid/net/Uri;", "")]
		public unsafe global::Android.Net.Uri? RemovePendingResponse (string? requestId)
		{
			const string __id = "removePendingResponse.(Ljava/lang/String;)Landroid/net/Uri;";
			var native_requestId = global::Android.Runtime.JNIEnv.NewString (requestId);
			try {
				var __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_requestId);
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
				// TransferLocalRef lets GetObject take ownership of the returned local reference;
				// a null Java result gives back null.
				return global::Java.Lang.Object.GetObject<global::Android.Net.Uri> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_requestId);
			}
		}

		[global::Android.Runtime.Register ("size", "()I", "")]
		public unsafe int Size ()
		{
			const string __id = "size.()I";
			// The Java int is returned as it is, with no conversion.
			var __rm = _members.InstanceMethods.InvokeAbstractInt32Method (__id, this, null);
			return __rm;
		}

	}
}
