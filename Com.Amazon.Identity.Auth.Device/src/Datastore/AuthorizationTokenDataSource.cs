/*
 * Exposes a Java data-source class to C# through JNI: each member forwards to the Java method
 * named in its Register attribute, found by name and JNI signature through the shared _members
 * table. Instances come from the static GetInstance, which wraps the Java object it returns, and
 * ResetInstance calls the matching static Java method. Each string argument is copied into a Java
 * string that the method deletes in a finally block. Returned Java references are wrapped with
 * TransferLocalRef, so the managed wrapper takes over the local reference. Lookups return
 * AuthorizationToken wrappers or lists of them, and the delete methods pass back the Java int
 * unchanged.
 */
using System;
using Android.Runtime;

namespace Com.Amazon.Identity.Auth.Device.Datastore {
	[Register ("com/amazon/identity/auth/device/datastore/AuthorizationTokenDataSource", DoNotGenerateAcw = true)]
	public sealed class AuthorizationTokenDataSource : AbstractDataSource {
		/// <summary>
		/// Declared with new so that this type's JNI class handle, taken from _members, hides the
		/// base class's handle.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// ThresholdClass and ThresholdType give the binding runtime this type's Java class and
		/// managed type, both read from _members.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java object handle; transfer says whether the wrapper takes over that
		/// reference or copies it.
		/// </summary>
		internal AuthorizationTokenDataSource (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Built from the Java class name, so this string must match the Register attribute; every
		/// method lookup and class handle in this type goes through it.
		/// </summary>
		internal static readonly Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/datastore/AuthorizationTokenDataSource", typeof (AuthorizationTokenDataSource));

		[Register ("cursorToObject", "(Landroid/database/Cursor;)Lcom/amazon/identity/auth/device/dataobject/AuthorizationToken;", "")]
		public override unsafe global::Java.Lang.Object CursorToObject (global::Android.Database.ICursor cursor)
		{
			// The key joins the Java method name and its JNI signature, and it must match the Java
			// method exactly for the lookup to succeed.
			const string __id = "cursorToObject.(Landroid/database/Cursor;)Lcom/amazon/identity/auth/device/dataobject/AuthorizationToken;";
			var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			// A null cursor is sent as IntPtr.Zero, which Java receives as null.
			__args [0] = new global::Java.Interop.JniArgumentValue ((cursor == null) ? IntPtr.Zero : ((global::Java.Lang.Object) cursor).Handle);
			try {
				// The result is wrapped as a plain Java.Lang.Object to fit the base signature,
				// although the Java method declares AuthorizationToken.
				return global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (_members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args).Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Keeps the cursor wrapper reachable until the Java call returns, so its handle
				// stays valid while Java is using it.
				global::System.GC.KeepAlive (cursor);
			}
		}

		[Register ("deleteByAppFamilyId", "(Ljava/lang/String;)I", "")]
		public unsafe int DeleteByAppFamilyId (string appFamilyId)
		{
			const string __id = "deleteByAppFamilyId.(Ljava/lang/String;)I";
			// NewString creates a JNI local reference, and the finally block deletes it even if
			// the Java call throws.
			IntPtr native_appFamilyId = JNIEnv.NewString (appFamilyId);
			try {
				var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new global::Java.Interop.JniArgumentValue (native_appFamilyId);
				// The int comes straight from the Java method, with no conversion or checks.
				int __ret = _members.InstanceMethods.InvokeAbstractInt32Method (__id, this, __args);
				return __ret;
			} finally {
				JNIEnv.DeleteLocalRef (native_appFamilyId);
			}
		}

		[Register ("deleteByDirectedId", "(Ljava/lang/String;)I", "")]
		public unsafe int DeleteByDirectedId (string directedId)
		{
			const string __id = "deleteByDirectedId.(Ljava/lang/String;)I";
			IntPtr native_directedId = JNIEnv.NewString (directedId);
			try {
				var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new global::Java.Interop.JniArgumentValue (native_directedId);
				int __ret = _members.InstanceMethods.InvokeAbstractInt32Method (__id, this, __args);
				return __ret;
			} finally {
				JNIEnv.DeleteLocalRef (native_directedId);
			}
		}

		[Register ("findByAppFamilyId", "(Ljava/lang/String;)Ljava/util/List;", "")]
		public unsafe global::System.Collections.Generic.IList<global::Com.Amazon.Identity.Auth.Device.Dataobject.AuthorizationToken> FindByAppFamilyId (string appFamilyId)
		{
			const string __id = "findByAppFamilyId.(Ljava/lang/String;)Ljava/util/List;";
			IntPtr native_appFamilyId = JNIEnv.NewString (appFamilyId);
			try {
				var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new global::Java.Interop.JniArgumentValue (native_appFamilyId);
				global::Java.Interop.JniObjectReference __ret = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
				// FromJniHandle wraps the returned java.util.List as an IList of
				// AuthorizationToken and takes over the local reference.
				return global::Android.Runtime.JavaList<global::Com.Amazon.Identity.Auth.Device.Dataobject.AuthorizationToken>.FromJniHandle (__ret.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_appFamilyId);
			}
		}

		[Register ("findByDirectedId", "(Ljava/lang/String;)Ljava/util/List;", "")]
		public unsafe global::System.Collections.Generic.IList<global::Com.Amazon.Identity.Auth.Device.Dataobject.AuthorizationToken> FindByDirectedId (string directedId)
		{
			// Follows the same marshal, call and delete pattern as FindByAppFamilyId, keyed by
			// directed id instead of app family id.
			const string __id = "findByDirectedId.(Ljava/lang/String;)Ljava/util/List;";
			IntPtr native_directedId = JNIEnv.NewString (directedId);
			try {
				var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new global::Java.Interop.JniArgumentValue (native_directedId);
				global::Java.Interop.JniObjectReference __ret = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
				return global::Android.Runtime.JavaList<global::Com.Amazon.Identity.Auth.Device.Dataobject.AuthorizationToken>.FromJniHandle (__ret.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_directedId);
			}
		}

		[Register ("findById", "(J)Lcom/amazon/identity/auth/device/dataobject/AuthorizationToken;", "")]
		public unsafe global::Com.Amazon.Identity.Auth.Device.Dataobject.AuthorizationToken FindById (long id)
		{
			const string __id = "findById.(J)Lcom/amazon/identity/auth/device/dataobject/AuthorizationToken;";
			var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			// The long is passed directly as a JNI long, so no local reference is created and no
			// try/finally cleanup is needed.
			__args [0] = new global::Java.Interop.JniArgumentValue (id);
			return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Dataobject.AuthorizationToken> (_members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args).Handle, JniHandleOwnership.TransferLocalRef);
		}

		[Register ("findByPrimaryKey", "(J)Lcom/amazon/identity/auth/device/dataobject/AuthorizationToken;", "")]
		public unsafe global::Com.Amazon.Identity.Auth.Device.Dataobject.AuthorizationToken FindByPrimaryKey (long id)
		{
			// Calls a separate Java method, findByPrimaryKey, which has the same signature shape
			// as findById.
			const string __id = "findByPrimaryKey.(J)Lcom/amazon/identity/auth/device/dataobject/AuthorizationToken;";
			var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			__args [0] = new global::Java.Interop.JniArgumentValue (id);
			return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Dataobject.AuthorizationToken> (_members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args).Handle, JniHandleOwnership.TransferLocalRef);
		}

		[Register ("getAllColumns", "()[Ljava/lang/String;", "")]
		public override unsafe string [] GetAllColumns ()
		{
			const string __id = "getAllColumns.()[Ljava/lang/String;";
			// Passes null arguments because the Java method takes none; GetArray converts the
			// returned Java String[] into a managed string array.
			return (string []) JNIEnv.GetArray (_members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef, typeof (string));
		}

		[Register ("getInstance", "(Landroid/content/Context;)Lcom/amazon/identity/auth/device/datastore/AuthorizationTokenDataSource;", "")]
		public static unsafe global::Com.Amazon.Identity.Auth.Device.Datastore.AuthorizationTokenDataSource GetInstance (global::Android.Content.Context context)
		{
			const string __id = "getInstance.(Landroid/content/Context;)Lcom/amazon/identity/auth/device/datastore/AuthorizationTokenDataSource;";
			var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			// Static call, so no instance is involved; the context wrapper supplies the JNI
			// handle.
			__args [0] = new global::Java.Interop.JniArgumentValue (context);
			try {
				return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Datastore.AuthorizationTokenDataSource> (_members.StaticMethods.InvokeObjectMethod (__id, __args).Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Keeps the context wrapper alive for the whole call so its handle cannot be
				// released early.
				global::System.GC.KeepAlive (context);
			}
		}

		public override unsafe string LogTag {
			[Register ("getLogTag", "()Ljava/lang/String;", "")]
			get {
				const string __id = "getLogTag.()Ljava/lang/String;";
				// GetString converts the returned java.lang.String to a managed string and takes
				// over the local reference.
				return JNIEnv.GetString (_members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		public override unsafe string TableName {
			[Register ("getTableName", "()Ljava/lang/String;", "")]
			get {
				const string __id = "getTableName.()Ljava/lang/String;";
				return JNIEnv.GetString (_members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		[Register ("resetInstance", "()V", "")]
		public static unsafe void ResetInstance ()
		{
			const string __id = "resetInstance.()V";
			// Invokes the static Java resetInstance with no arguments and returns nothing.
			_members.StaticMethods.InvokeVoidMethod (__id, null);
		}
	}
}
