/*
 * Makes a Java class callable from .NET, and lets Java call back into managed code. Each public
 * method turns a managed call into a JNI call on the Java object by following one pattern. It
 * converts strings and arrays to local JNI references and packs every argument into a stack
 * buffer, in the order of the JNI signature. It then invokes the method through the shared
 * _members cache and wraps the returned handle. A finally block frees the local references, copies
 * arrays back and keeps the managed arguments alive. For the reverse direction, each method has a
 * cached static delegate and an n_ entry point: these unwrap raw handles, call the managed virtual
 * method (possibly an override) and return its result as a new local reference.
 */
using System;
using System.Text;
using Android.Runtime;
using Java.Interop;

namespace Com.Amazon.Identity.Auth.Device.Endpoint {
	// This attribute has been automatically generated.
	[Register ("com/amazon/identity/auth/device/endpoint/ServerCommunication", DoNotGenerateAcw=true)]
	public class ServerCommunication : Java.Lang.Object {

		/// <summary>
		/// This instance is shared by every member of the class. It resolves the Java class named
		/// by the string once, and caches constructor and method IDs keyed by each __id string. The
		/// class name and every signature must therefore match the Java declarations exactly, or
		/// the lookups cannot succeed when a member is first called.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/endpoint/ServerCommunication", typeof (ServerCommunication));

		/// <summary>
		/// The JNI class handle for the Java type, read from the cached peer type instead of being
		/// looked up again.
		/// </summary>
		internal static IntPtr class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Hands the base Java.Lang.Object machinery the same member cache that this class's own
		/// calls use, so both resolve method IDs from one table.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Together with ThresholdType, this sets the boundary used to choose between virtual and
		/// non-virtual JNI dispatch. If the instance's runtime type is exactly this class, calls go
		/// out virtually. For a managed subclass, the Java method is called non-virtually. Without
		/// that, a subclass override that calls base would be routed by Java dispatch straight back
		/// into the override, and would never finish.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// The managed type that matches ThresholdClass, taken from the same cache.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps a Java object that already exists rather than creating one. The runtime uses it
		/// when it must surface a Java handle of this type to managed code. transfer states whether
		/// this wrapper takes over the given reference or leaves it with the caller.
		/// </summary>
		protected ServerCommunication (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.amazon.identity.auth.device.endpoint']/class[@name='ServerCommunication']/constructor[@name='ServerCommunication' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe ServerCommunication () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero handle here means the Java object already exists, as when Java constructed
			// the instance and the runtime is now activating its managed peer. Creating a second
			// Java object in that case must be skipped.
			if (Handle != IntPtr.Zero)
				return;

			// JNI signature of the no-argument Java constructor. It doubles as the cache key for
			// that constructor's ID.
			const string __id = "()V";
			try {
				// Passing GetType() lets a managed subclass allocate an instance of its own Java
				// class instead of this one. The null argument list matches the empty signature.
				JniObjectReference __r = _members.InstanceMethods.StartCreateInstance (__id, GetType (), null);
				// The new object arrives as a local reference, and TransferLocalRef makes this
				// wrapper its owner. The handle is set between the start and finish steps, so the
				// wrapper is already tied to the Java object when construction completes.
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, null);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.endpoint']/class[@name='ServerCommunication']/method[@name='executeRequest' and count(parameter)=2 and parameter[1][@type='com.amazon.identity.auth.device.endpoint.AbstractPandaRequest'] and parameter[2][@type='android.content.Context']]"
		[Register ("executeRequest", "(Lcom/amazon/identity/auth/device/endpoint/AbstractPandaRequest;Landroid/content/Context;)Lcom/amazon/identity/auth/device/endpoint/Response;", "GetExecuteRequest_Lcom_amazon_identity_auth_device_endpoint_AbstractPandaRequest_Landroid_content_Context_Handler")]
		[global::Java.Interop.JavaTypeParameters (new string [] {"T extends com.amazon.identity.auth.device.endpoint.Response"})]
		public virtual unsafe global::Java.Lang.Object ExecuteRequest (global::Com.Amazon.Identity.Auth.Device.Endpoint.AbstractPandaRequest request, global::Android.Content.Context context)
		{
			// Method name plus full JNI signature. It selects the Java method and is the cache key
			// for its ID, so it must match the Java declaration character for character. The
			// declared return type is Response, the erased bound of T.
			const string __id = "executeRequest.(Lcom/amazon/identity/auth/device/endpoint/AbstractPandaRequest;Landroid/content/Context;)Lcom/amazon/identity/auth/device/endpoint/Response;";
			try {
				// One slot per Java parameter, stack-allocated, so no heap buffer is needed. The
				// slot order must follow the JNI signature.
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				// A null managed argument becomes IntPtr.Zero, which Java receives as null. For a
				// non-null argument, the wrapper's existing handle is passed as is, with no new
				// reference.
				__args [0] = new JniArgumentValue ((request == null) ? IntPtr.Zero : ((global::Java.Lang.Object) request).Handle);
				__args [1] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				// If the Java method throws, the exception surfaces here as a managed exception.
				// The finally block still runs in that case.
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				// The result is typed Java.Lang.Object even though Java returns a subtype of
				// Response, as the JavaTypeParameters attribute records. Callers must convert it
				// to the subtype they expect. TransferLocalRef gives the wrapper ownership of the
				// returned local reference, and a null Java result gives null.
				return global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// The managed wrappers must stay reachable until the JNI call has returned.
				// Otherwise the collector could finalize them mid-call and release the very
				// handles just handed to Java.
				GC.KeepAlive (request);
				GC.KeepAlive (context);
			}
		}

		/// <summary>
		/// Delegate for Java-to-managed calls of executeRequest, built on first request. Keeping it
		/// in a static field keeps the registered native method pointing at a live delegate.
		/// </summary>
		static Delegate cb_executeRequest_Lcom_amazon_identity_auth_device_endpoint_AbstractPandaRequest_Landroid_content_Context_;
#pragma warning disable 0169
		/// <summary>
		/// This handler is named in the Register attribute, and the runtime finds it by that name
		/// when it registers natives for a Java subclass that overrides executeRequest. The
		/// delegate shape is the JNIEnv pointer, this, two argument handles and a returned object
		/// handle: five IntPtr in all.
		/// </summary>
		static Delegate GetExecuteRequest_Lcom_amazon_identity_auth_device_endpoint_AbstractPandaRequest_Landroid_content_Context_Handler ()
		{
			// The delegate is built once. JNINativeWrapper.CreateDelegate wraps the target so that
			// a managed exception thrown inside it is raised in Java, instead of unwinding through
			// native frames.
			if (cb_executeRequest_Lcom_amazon_identity_auth_device_endpoint_AbstractPandaRequest_Landroid_content_Context_ == null)
				cb_executeRequest_Lcom_amazon_identity_auth_device_endpoint_AbstractPandaRequest_Landroid_content_Context_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_ExecuteRequest_Lcom_amazon_identity_auth_device_endpoint_AbstractPandaRequest_Landroid_content_Context_);
			return cb_executeRequest_Lcom_amazon_identity_auth_device_endpoint_AbstractPandaRequest_Landroid_content_Context_;
		}

		/// <summary>
		/// Java reaches this entry point when executeRequest is invoked on an object whose managed
		/// type overrides it. The incoming handles belong to the JNI frame and are only borrowed,
		/// hence DoNotTransfer on every conversion.
		/// </summary>
		static IntPtr n_ExecuteRequest_Lcom_amazon_identity_auth_device_endpoint_AbstractPandaRequest_Landroid_content_Context_ (IntPtr jnienv, IntPtr native__this, IntPtr native_request, IntPtr native_context)
		{
			global::Com.Amazon.Identity.Auth.Device.Endpoint.ServerCommunication __this = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Endpoint.ServerCommunication> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Amazon.Identity.Auth.Device.Endpoint.AbstractPandaRequest request = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Endpoint.AbstractPandaRequest> (native_request, JniHandleOwnership.DoNotTransfer);
			global::Android.Content.Context context = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_context, JniHandleOwnership.DoNotTransfer);
			// The virtual call lands in the managed override. ToLocalJniHandle gives its result a
			// new local reference, which JNI passes on to the Java caller, and a null result
			// becomes IntPtr.Zero.
			IntPtr __ret = global::Android.Runtime.JNIEnv.ToLocalJniHandle (__this.ExecuteRequest (request, context));
			return __ret;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.endpoint']/class[@name='ServerCommunication']/method[@name='getAuthorizationTokens' and count(parameter)=6 and parameter[1][@type='com.amazon.identity.auth.device.token.RefreshAtzToken'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='java.lang.String[]'] and parameter[4][@type='android.content.Context'] and parameter[5][@type='android.os.Bundle'] and parameter[6][@type='com.amazon.identity.auth.device.dataobject.AppInfo']]"
		[Register ("getAuthorizationTokens", "(Lcom/amazon/identity/auth/device/token/RefreshAtzToken;Ljava/lang/String;[Ljava/lang/String;Landroid/content/Context;Landroid/os/Bundle;Lcom/amazon/identity/auth/device/dataobject/AppInfo;)[Lcom/amazon/identity/auth/device/dataobject/AuthorizationToken;", "GetGetAuthorizationTokens_Lcom_amazon_identity_auth_device_token_RefreshAtzToken_Ljava_lang_String_arrayLjava_lang_String_Landroid_content_Context_Landroid_os_Bundle_Lcom_amazon_identity_auth_device_dataobject_AppInfo_Handler")]
		public virtual unsafe global::Com.Amazon.Identity.Auth.Device.Dataobject.AuthorizationToken[] GetAuthorizationTokens (global::Com.Amazon.Identity.Auth.Device.Token.RefreshAtzToken refreshAtzToken, string directedId, string[] scopes, global::Android.Content.Context context, global::Android.OS.Bundle options, global::Com.Amazon.Identity.Auth.Device.Dataobject.AppInfo appInfo)
		{
			// The result is a Java array of AuthorizationToken, which reaches managed code as
			// AuthorizationToken[].
			const string __id = "getAuthorizationTokens.(Lcom/amazon/identity/auth/device/token/RefreshAtzToken;Ljava/lang/String;[Ljava/lang/String;Landroid/content/Context;Landroid/os/Bundle;Lcom/amazon/identity/auth/device/dataobject/AppInfo;)[Lcom/amazon/identity/auth/device/dataobject/AuthorizationToken;";
			// Strings and arrays have no existing Java handle, so a local-reference copy of each
			// is made before the call. A null string or array becomes IntPtr.Zero.
			IntPtr native_directedId = JNIEnv.NewString (directedId);
			// Creates a new Java String[] holding copies of the elements. For example, scopes
			// {"a","b"} reaches Java as a two-element array.
			IntPtr native_scopes = JNIEnv.NewArray (scopes);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [6];
				__args [0] = new JniArgumentValue ((refreshAtzToken == null) ? IntPtr.Zero : ((global::Java.Lang.Object) refreshAtzToken).Handle);
				__args [1] = new JniArgumentValue (native_directedId);
				__args [2] = new JniArgumentValue (native_scopes);
				__args [3] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				__args [4] = new JniArgumentValue ((options == null) ? IntPtr.Zero : ((global::Java.Lang.Object) options).Handle);
				__args [5] = new JniArgumentValue ((appInfo == null) ? IntPtr.Zero : ((global::Java.Lang.Object) appInfo).Handle);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				// GetArray takes ownership of the returned array's local reference and builds a
				// managed array with one wrapper per Java element. A null Java array yields null.
				return (global::Com.Amazon.Identity.Auth.Device.Dataobject.AuthorizationToken[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (global::Com.Amazon.Identity.Auth.Device.Dataobject.AuthorizationToken));
			} finally {
				// Local references are released whether the call returned or threw. Repeated calls
				// therefore do not fill the JNI local reference table.
				JNIEnv.DeleteLocalRef (native_directedId);
				if (scopes != null) {
					// Copies the Java array back into the caller's array, so element changes made
					// in Java appear in managed code. If Java set element 1 of {"a","b"} to "c",
					// scopes becomes {"a","c"}. The copy and release run only when scopes is
					// non-null, because no Java array was created for null.
					JNIEnv.CopyArray (native_scopes, scopes);
					JNIEnv.DeleteLocalRef (native_scopes);
				}
				GC.KeepAlive (refreshAtzToken);
				GC.KeepAlive (scopes);
				GC.KeepAlive (context);
				GC.KeepAlive (options);
				GC.KeepAlive (appInfo);
			}
		}

		/// <summary>
		/// Delegate for Java-to-managed getAuthorizationTokens calls, built on first request.
		/// </summary>
		static Delegate cb_getAuthorizationTokens_Lcom_amazon_identity_auth_device_token_RefreshAtzToken_Ljava_lang_String_arrayLjava_lang_String_Landroid_content_Context_Landroid_os_Bundle_Lcom_amazon_identity_auth_device_dataobject_AppInfo_;
#pragma warning disable 0169
		/// <summary>
		/// The delegate shape is JNIEnv, this, six argument handles and a returned array handle:
		/// nine IntPtr.
		/// </summary>
		static Delegate GetGetAuthorizationTokens_Lcom_amazon_identity_auth_device_token_RefreshAtzToken_Ljava_lang_String_arrayLjava_lang_String_Landroid_content_Context_Landroid_os_Bundle_Lcom_amazon_identity_auth_device_dataobject_AppInfo_Handler ()
		{
			if (cb_getAuthorizationTokens_Lcom_amazon_identity_auth_device_token_RefreshAtzToken_Ljava_lang_String_arrayLjava_lang_String_Landroid_content_Context_Landroid_os_Bundle_Lcom_amazon_identity_auth_device_dataobject_AppInfo_ == null)
				cb_getAuthorizationTokens_Lcom_amazon_identity_auth_device_token_RefreshAtzToken_Ljava_lang_String_arrayLjava_lang_String_Landroid_content_Context_Landroid_os_Bundle_Lcom_amazon_identity_auth_device_dataobject_AppInfo_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_GetAuthorizationTokens_Lcom_amazon_identity_auth_device_token_RefreshAtzToken_Ljava_lang_String_arrayLjava_lang_String_Landroid_content_Context_Landroid_os_Bundle_Lcom_amazon_identity_auth_device_dataobject_AppInfo_);
			return cb_getAuthorizationTokens_Lcom_amazon_identity_auth_device_token_RefreshAtzToken_Ljava_lang_String_arrayLjava_lang_String_Landroid_content_Context_Landroid_os_Bundle_Lcom_amazon_identity_auth_device_dataobject_AppInfo_;
		}

		/// <summary>
		/// Java reaches this entry point when getAuthorizationTokens is overridden in a managed
		/// subclass. Every argument is converted from a borrowed handle.
		/// </summary>
		static IntPtr n_GetAuthorizationTokens_Lcom_amazon_identity_auth_device_token_RefreshAtzToken_Ljava_lang_String_arrayLjava_lang_String_Landroid_content_Context_Landroid_os_Bundle_Lcom_amazon_identity_auth_device_dataobject_AppInfo_ (IntPtr jnienv, IntPtr native__this, IntPtr native_refreshAtzToken, IntPtr native_directedId, IntPtr native_scopes, IntPtr native_context, IntPtr native_options, IntPtr native_appInfo)
		{
			global::Com.Amazon.Identity.Auth.Device.Endpoint.ServerCommunication __this = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Endpoint.ServerCommunication> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Amazon.Identity.Auth.Device.Token.RefreshAtzToken refreshAtzToken = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Token.RefreshAtzToken> (native_refreshAtzToken, JniHandleOwnership.DoNotTransfer);
			// Copies the Java text into a managed string. A zero handle gives null.
			string directedId = JNIEnv.GetString (native_directedId, JniHandleOwnership.DoNotTransfer);
			// Builds a managed copy of the Java String[], so the override works on its own array
			// rather than on the Java one.
			string[] scopes = (string[]) JNIEnv.GetArray (native_scopes, JniHandleOwnership.DoNotTransfer, typeof (string));
			global::Android.Content.Context context = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_context, JniHandleOwnership.DoNotTransfer);
			global::Android.OS.Bundle options = global::Java.Lang.Object.GetObject<global::Android.OS.Bundle> (native_options, JniHandleOwnership.DoNotTransfer);
			global::Com.Amazon.Identity.Auth.Device.Dataobject.AppInfo appInfo = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Dataobject.AppInfo> (native_appInfo, JniHandleOwnership.DoNotTransfer);
			// NewArray copies the override's managed token array into a new Java array and returns
			// that array's local reference for the Java caller.
			IntPtr __ret = JNIEnv.NewArray (__this.GetAuthorizationTokens (refreshAtzToken, directedId, scopes, context, options, appInfo));
			// Writes any edits the override made to scopes back into the Java caller's array. This
			// mirrors the copy in the finally block of GetAuthorizationTokens, so both directions
			// propagate element changes.
			if (scopes != null)
				JNIEnv.CopyArray (scopes, native_scopes);
			return __ret;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.endpoint']/class[@name='ServerCommunication']/method[@name='getCodePair' and count(parameter)=3 and parameter[1][@type='com.amazon.identity.auth.device.dataobject.Scope[]'] and parameter[2][@type='android.content.Context'] and parameter[3][@type='com.amazon.identity.auth.device.dataobject.AppInfo']]"
		[Register ("getCodePair", "([Lcom/amazon/identity/auth/device/dataobject/Scope;Landroid/content/Context;Lcom/amazon/identity/auth/device/dataobject/AppInfo;)Lcom/amazon/identity/auth/device/dataobject/CodePair;", "GetGetCodePair_arrayLcom_amazon_identity_auth_device_dataobject_Scope_Landroid_content_Context_Lcom_amazon_identity_auth_device_dataobject_AppInfo_Handler")]
		public virtual unsafe global::Com.Amazon.Identity.Auth.Device.Dataobject.CodePair GetCodePair (global::Com.Amazon.Identity.Auth.Device.Dataobject.Scope[] scopes, global::Android.Content.Context context, global::Com.Amazon.Identity.Auth.Device.Dataobject.AppInfo appInfo)
		{
			// Takes an array of Scope objects and returns a single CodePair object.
			const string __id = "getCodePair.([Lcom/amazon/identity/auth/device/dataobject/Scope;Landroid/content/Context;Lcom/amazon/identity/auth/device/dataobject/AppInfo;)Lcom/amazon/identity/auth/device/dataobject/CodePair;";
			// Scope is a Java object type, so the new Java array holds the existing handles of the
			// Scope wrappers rather than copies of values.
			IntPtr native_scopes = JNIEnv.NewArray (scopes);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue (native_scopes);
				__args [1] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				__args [2] = new JniArgumentValue ((appInfo == null) ? IntPtr.Zero : ((global::Java.Lang.Object) appInfo).Handle);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				// Returns a CodePair wrapper that owns the returned reference, or null if Java
				// returned null.
				return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Dataobject.CodePair> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Copy-back writes each Java element into the managed array. If Java replaced an
				// element with a different Scope object, the caller sees that object afterward.
				if (scopes != null) {
					JNIEnv.CopyArray (native_scopes, scopes);
					JNIEnv.DeleteLocalRef (native_scopes);
				}
				GC.KeepAlive (scopes);
				GC.KeepAlive (context);
				GC.KeepAlive (appInfo);
			}
		}

		/// <summary>
		/// Delegate for Java-to-managed getCodePair calls, built on first request.
		/// </summary>
		static Delegate cb_getCodePair_arrayLcom_amazon_identity_auth_device_dataobject_Scope_Landroid_content_Context_Lcom_amazon_identity_auth_device_dataobject_AppInfo_;
#pragma warning disable 0169
		/// <summary>
		/// The delegate shape is JNIEnv, this, three argument handles and a returned object handle:
		/// six IntPtr.
		/// </summary>
		static Delegate GetGetCodePair_arrayLcom_amazon_identity_auth_device_dataobject_Scope_Landroid_content_Context_Lcom_amazon_identity_auth_device_dataobject_AppInfo_Handler ()
		{
			if (cb_getCodePair_arrayLcom_amazon_identity_auth_device_dataobject_Scope_Landroid_content_Context_Lcom_amazon_identity_auth_device_dataobject_AppInfo_ == null)
				cb_getCodePair_arrayLcom_amazon_identity_auth_device_dataobject_Scope_Landroid_content_Context_Lcom_amazon_identity_auth_device_dataobject_AppInfo_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_GetCodePair_arrayLcom_amazon_identity_auth_device_dataobject_Scope_Landroid_content_Context_Lcom_amazon_identity_auth_device_dataobject_AppInfo_);
			return cb_getCodePair_arrayLcom_amazon_identity_auth_device_dataobject_Scope_Landroid_content_Context_Lcom_amazon_identity_auth_device_dataobject_AppInfo_;
		}

		/// <summary>
		/// Java reaches this entry point when getCodePair is overridden in a managed subclass.
		/// </summary>
		static IntPtr n_GetCodePair_arrayLcom_amazon_identity_auth_device_dataobject_Scope_Landroid_content_Context_Lcom_amazon_identity_auth_device_dataobject_AppInfo_ (IntPtr jnienv, IntPtr native__this, IntPtr native_scopes, IntPtr native_context, IntPtr native_appInfo)
		{
			global::Com.Amazon.Identity.Auth.Device.Endpoint.ServerCommunication __this = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Endpoint.ServerCommunication> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Wraps each Java Scope element in a managed peer, without taking ownership of the
			// array reference.
			global::Com.Amazon.Identity.Auth.Device.Dataobject.Scope[] scopes = (global::Com.Amazon.Identity.Auth.Device.Dataobject.Scope[]) JNIEnv.GetArray (native_scopes, JniHandleOwnership.DoNotTransfer, typeof (global::Com.Amazon.Identity.Auth.Device.Dataobject.Scope));
			global::Android.Content.Context context = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_context, JniHandleOwnership.DoNotTransfer);
			global::Com.Amazon.Identity.Auth.Device.Dataobject.AppInfo appInfo = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Dataobject.AppInfo> (native_appInfo, JniHandleOwnership.DoNotTransfer);
			// The returned CodePair becomes a new local reference for Java, or IntPtr.Zero when
			// the override returns null.
			IntPtr __ret = global::Android.Runtime.JNIEnv.ToLocalJniHandle (__this.GetCodePair (scopes, context, appInfo));
			// Propagates any element replacements the override made back into the Java caller's
			// array.
			if (scopes != null)
				JNIEnv.CopyArray (scopes, native_scopes);
			return __ret;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.endpoint']/class[@name='ServerCommunication']/method[@name='getProfile' and count(parameter)=4 and parameter[1][@type='android.content.Context'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='android.os.Bundle'] and parameter[4][@type='com.amazon.identity.auth.device.dataobject.AppInfo']]"
		[Register ("getProfile", "(Landroid/content/Context;Ljava/lang/String;Landroid/os/Bundle;Lcom/amazon/identity/auth/device/dataobject/AppInfo;)Lorg/json/JSONObject;", "GetGetProfile_Landroid_content_Context_Ljava_lang_String_Landroid_os_Bundle_Lcom_amazon_identity_auth_device_dataobject_AppInfo_Handler")]
		public virtual unsafe global::Org.Json.JSONObject GetProfile (global::Android.Content.Context context, string authzToken, global::Android.OS.Bundle options, global::Com.Amazon.Identity.Auth.Device.Dataobject.AppInfo appInfo)
		{
			// Returns a JSONObject. Of the four parameters, only authzToken needs conversion.
			const string __id = "getProfile.(Landroid/content/Context;Ljava/lang/String;Landroid/os/Bundle;Lcom/amazon/identity/auth/device/dataobject/AppInfo;)Lorg/json/JSONObject;";
			// The token is the only value that needs a fresh Java string. The other three
			// arguments already have Java handles.
			IntPtr native_authzToken = JNIEnv.NewString (authzToken);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [4];
				__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				__args [1] = new JniArgumentValue (native_authzToken);
				__args [2] = new JniArgumentValue ((options == null) ? IntPtr.Zero : ((global::Java.Lang.Object) options).Handle);
				__args [3] = new JniArgumentValue ((appInfo == null) ? IntPtr.Zero : ((global::Java.Lang.Object) appInfo).Handle);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				// Wraps the returned profile as a JSONObject, or gives null if Java returned null.
				return global::Java.Lang.Object.GetObject<global::Org.Json.JSONObject> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// The local copy of the token is freed here whether the call returned or threw.
				JNIEnv.DeleteLocalRef (native_authzToken);
				GC.KeepAlive (context);
				GC.KeepAlive (options);
				GC.KeepAlive (appInfo);
			}
		}

		/// <summary>
		/// Delegate for Java-to-managed getProfile calls, built on first request.
		/// </summary>
		static Delegate cb_getProfile_Landroid_content_Context_Ljava_lang_String_Landroid_os_Bundle_Lcom_amazon_identity_auth_device_dataobject_AppInfo_;
#pragma warning disable 0169
		/// <summary>
		/// The delegate shape is JNIEnv, this, four argument handles and a returned object handle:
		/// seven IntPtr.
		/// </summary>
		static Delegate GetGetProfile_Landroid_content_Context_Ljava_lang_String_Landroid_os_Bundle_Lcom_amazon_identity_auth_device_dataobject_AppInfo_Handler ()
		{
			if (cb_getProfile_Landroid_content_Context_Ljava_lang_String_Landroid_os_Bundle_Lcom_amazon_identity_auth_device_dataobject_AppInfo_ == null)
				cb_getProfile_Landroid_content_Context_Ljava_lang_String_Landroid_os_Bundle_Lcom_amazon_identity_auth_device_dataobject_AppInfo_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_GetProfile_Landroid_content_Context_Ljava_lang_String_Landroid_os_Bundle_Lcom_amazon_identity_auth_device_dataobject_AppInfo_);
			return cb_getProfile_Landroid_content_Context_Ljava_lang_String_Landroid_os_Bundle_Lcom_amazon_identity_auth_device_dataobject_AppInfo_;
		}

		/// <summary>
		/// Java reaches this entry point when getProfile is overridden in a managed subclass.
		/// </summary>
		static IntPtr n_GetProfile_Landroid_content_Context_Ljava_lang_String_Landroid_os_Bundle_Lcom_amazon_identity_auth_device_dataobject_AppInfo_ (IntPtr jnienv, IntPtr native__this, IntPtr native_context, IntPtr native_authzToken, IntPtr native_options, IntPtr native_appInfo)
		{
			global::Com.Amazon.Identity.Auth.Device.Endpoint.ServerCommunication __this = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Endpoint.ServerCommunication> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Content.Context context = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_context, JniHandleOwnership.DoNotTransfer);
			string authzToken = JNIEnv.GetString (native_authzToken, JniHandleOwnership.DoNotTransfer);
			global::Android.OS.Bundle options = global::Java.Lang.Object.GetObject<global::Android.OS.Bundle> (native_options, JniHandleOwnership.DoNotTransfer);
			global::Com.Amazon.Identity.Auth.Device.Dataobject.AppInfo appInfo = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Dataobject.AppInfo> (native_appInfo, JniHandleOwnership.DoNotTransfer);
			// The override's JSONObject is returned to Java as a new local reference.
			IntPtr __ret = global::Android.Runtime.JNIEnv.ToLocalJniHandle (__this.GetProfile (context, authzToken, options, appInfo));
			return __ret;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.endpoint']/class[@name='ServerCommunication']/method[@name='getTokensFromCode' and count(parameter)=7 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='java.lang.String'] and parameter[4][@type='java.lang.String[]'] and parameter[5][@type='java.lang.String'] and parameter[6][@type='android.content.Context'] and parameter[7][@type='com.amazon.identity.auth.device.dataobject.AppInfo']]"
		[Register ("getTokensFromCode", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;[Ljava/lang/String;Ljava/lang/String;Landroid/content/Context;Lcom/amazon/identity/auth/device/dataobject/AppInfo;)[Lcom/amazon/identity/auth/device/dataobject/AuthorizationToken;", "GetGetTokensFromCode_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_arrayLjava_lang_String_Ljava_lang_String_Landroid_content_Context_Lcom_amazon_identity_auth_device_dataobject_AppInfo_Handler")]
		public virtual unsafe global::Com.Amazon.Identity.Auth.Device.Dataobject.AuthorizationToken[] GetTokensFromCode (string code, string codeVerifier, string redirectUri, string[] scopes, string directedId, global::Android.Content.Context context, global::Com.Amazon.Identity.Auth.Device.Dataobject.AppInfo appInfo)
		{
			// This is the seven-parameter form of getTokensFromCode. Unlike the six-parameter
			// form, it adds codeVerifier and takes context before appInfo. Its distinct signature
			// string gives it its own cached method ID, callback field and handler.
			const string __id = "getTokensFromCode.(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;[Ljava/lang/String;Ljava/lang/String;Landroid/content/Context;Lcom/amazon/identity/auth/device/dataobject/AppInfo;)[Lcom/amazon/identity/auth/device/dataobject/AuthorizationToken;";
			// Four strings and one array are converted up front. Each becomes a local reference
			// that the finally block releases.
			IntPtr native_code = JNIEnv.NewString (code);
			IntPtr native_codeVerifier = JNIEnv.NewString (codeVerifier);
			IntPtr native_redirectUri = JNIEnv.NewString (redirectUri);
			IntPtr native_scopes = JNIEnv.NewArray (scopes);
			IntPtr native_directedId = JNIEnv.NewString (directedId);
			try {
				// Seven slots. Slot 1 holds codeVerifier here, whereas the six-parameter form puts
				// redirectUri in slot 1, so slot assignments cannot be shared between the two
				// forms.
				JniArgumentValue* __args = stackalloc JniArgumentValue [7];
				__args [0] = new JniArgumentValue (native_code);
				__args [1] = new JniArgumentValue (native_codeVerifier);
				__args [2] = new JniArgumentValue (native_redirectUri);
				__args [3] = new JniArgumentValue (native_scopes);
				__args [4] = new JniArgumentValue (native_directedId);
				__args [5] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				__args [6] = new JniArgumentValue ((appInfo == null) ? IntPtr.Zero : ((global::Java.Lang.Object) appInfo).Handle);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				return (global::Com.Amazon.Identity.Auth.Device.Dataobject.AuthorizationToken[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (global::Com.Amazon.Identity.Auth.Device.Dataobject.AuthorizationToken));
			} finally {
				// Every string reference is released unconditionally. Only the array release
				// depends on scopes being non-null.
				JNIEnv.DeleteLocalRef (native_code);
				JNIEnv.DeleteLocalRef (native_codeVerifier);
				JNIEnv.DeleteLocalRef (native_redirectUri);
				if (scopes != null) {
					// Makes Java-side edits to the scope array visible in the caller's managed
					// array.
					JNIEnv.CopyArray (native_scopes, scopes);
					JNIEnv.DeleteLocalRef (native_scopes);
				}
				JNIEnv.DeleteLocalRef (native_directedId);
				GC.KeepAlive (scopes);
				GC.KeepAlive (context);
				GC.KeepAlive (appInfo);
			}
		}

		/// <summary>
		/// Delegate for Java-to-managed calls of the seven-parameter getTokensFromCode.
		/// </summary>
		static Delegate cb_getTokensFromCode_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_arrayLjava_lang_String_Ljava_lang_String_Landroid_content_Context_Lcom_amazon_identity_auth_device_dataobject_AppInfo_;
#pragma warning disable 0169
		/// <summary>
		/// The delegate shape is JNIEnv, this, seven argument handles and a returned array handle:
		/// ten IntPtr.
		/// </summary>
		static Delegate GetGetTokensFromCode_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_arrayLjava_lang_String_Ljava_lang_String_Landroid_content_Context_Lcom_amazon_identity_auth_device_dataobject_AppInfo_Handler ()
		{
			if (cb_getTokensFromCode_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_arrayLjava_lang_String_Ljava_lang_String_Landroid_content_Context_Lcom_amazon_identity_auth_device_dataobject_AppInfo_ == null)
				cb_getTokensFromCode_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_arrayLjava_lang_String_Ljava_lang_String_Landroid_content_Context_Lcom_amazon_identity_auth_device_dataobject_AppInfo_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_GetTokensFromCode_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_arrayLjava_lang_String_Ljava_lang_String_Landroid_content_Context_Lcom_amazon_identity_auth_device_dataobject_AppInfo_);
			return cb_getTokensFromCode_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_arrayLjava_lang_String_Ljava_lang_String_Landroid_content_Context_Lcom_amazon_identity_auth_device_dataobject_AppInfo_;
		}

		/// <summary>
		/// Java reaches this entry point when the seven-parameter getTokensFromCode is overridden
		/// in a managed subclass. The parameters arrive in Java signature order, so context comes
		/// before appInfo.
		/// </summary>
		static IntPtr n_GetTokensFromCode_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_arrayLjava_lang_String_Ljava_lang_String_Landroid_content_Context_Lcom_amazon_identity_auth_device_dataobject_AppInfo_ (IntPtr jnienv, IntPtr native__this, IntPtr native_code, IntPtr native_codeVerifier, IntPtr native_redirectUri, IntPtr native_scopes, IntPtr native_directedId, IntPtr native_context, IntPtr native_appInfo)
		{
			global::Com.Amazon.Identity.Auth.Device.Endpoint.ServerCommunication __this = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Endpoint.ServerCommunication> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string code = JNIEnv.GetString (native_code, JniHandleOwnership.DoNotTransfer);
			string codeVerifier = JNIEnv.GetString (native_codeVerifier, JniHandleOwnership.DoNotTransfer);
			string redirectUri = JNIEnv.GetString (native_redirectUri, JniHandleOwnership.DoNotTransfer);
			string[] scopes = (string[]) JNIEnv.GetArray (native_scopes, JniHandleOwnership.DoNotTransfer, typeof (string));
			string directedId = JNIEnv.GetString (native_directedId, JniHandleOwnership.DoNotTransfer);
			global::Android.Content.Context context = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_context, JniHandleOwnership.DoNotTransfer);
			global::Com.Amazon.Identity.Auth.Device.Dataobject.AppInfo appInfo = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Dataobject.AppInfo> (native_appInfo, JniHandleOwnership.DoNotTransfer);
			// The override's token array is copied into a new Java array for the caller.
			IntPtr __ret = JNIEnv.NewArray (__this.GetTokensFromCode (code, codeVerifier, redirectUri, scopes, directedId, context, appInfo));
			// Copies any edits the override made to scopes back into the Java caller's array.
			if (scopes != null)
				JNIEnv.CopyArray (scopes, native_scopes);
			return __ret;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.endpoint']/class[@name='ServerCommunication']/method[@name='getTokensFromCode' and count(parameter)=6 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='java.lang.String[]'] and parameter[4][@type='java.lang.String'] and parameter[5][@type='com.amazon.identity.auth.device.dataobject.AppInfo'] and parameter[6][@type='android.content.Context']]"
		[Register ("getTokensFromCode", "(Ljava/lang/String;Ljava/lang/String;[Ljava/lang/String;Ljava/lang/String;Lcom/amazon/identity/auth/device/dataobject/AppInfo;Landroid/content/Context;)[Lcom/amazon/identity/auth/device/dataobject/AuthorizationToken;", "GetGetTokensFromCode_Ljava_lang_String_Ljava_lang_String_arrayLjava_lang_String_Ljava_lang_String_Lcom_amazon_identity_auth_device_dataobject_AppInfo_Landroid_content_Context_Handler")]
		public virtual unsafe global::Com.Amazon.Identity.Auth.Device.Dataobject.AuthorizationToken[] GetTokensFromCode (string code, string redirectUri, string[] scopes, string directedId, global::Com.Amazon.Identity.Auth.Device.Dataobject.AppInfo appInfo, global::Android.Content.Context context)
		{
			// This is the six-parameter form of getTokensFromCode. It has no codeVerifier, and
			// appInfo comes before context.
			const string __id = "getTokensFromCode.(Ljava/lang/String;Ljava/lang/String;[Ljava/lang/String;Ljava/lang/String;Lcom/amazon/identity/auth/device/dataobject/AppInfo;Landroid/content/Context;)[Lcom/amazon/identity/auth/device/dataobject/AuthorizationToken;";
			// Three strings and one array are converted before the call and released in the
			// finally block.
			IntPtr native_code = JNIEnv.NewString (code);
			IntPtr native_redirectUri = JNIEnv.NewString (redirectUri);
			IntPtr native_scopes = JNIEnv.NewArray (scopes);
			IntPtr native_directedId = JNIEnv.NewString (directedId);
			try {
				// Six slots, filled in the order of this signature rather than the seven-parameter
				// one.
				JniArgumentValue* __args = stackalloc JniArgumentValue [6];
				__args [0] = new JniArgumentValue (native_code);
				__args [1] = new JniArgumentValue (native_redirectUri);
				__args [2] = new JniArgumentValue (native_scopes);
				__args [3] = new JniArgumentValue (native_directedId);
				// appInfo goes in slot 4 and context in slot 5, the reverse of the seven-parameter
				// form.
				__args [4] = new JniArgumentValue ((appInfo == null) ? IntPtr.Zero : ((global::Java.Lang.Object) appInfo).Handle);
				__args [5] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				// Returns a managed AuthorizationToken[] built from the returned Java array, or
				// null if Java returned null.
				return (global::Com.Amazon.Identity.Auth.Device.Dataobject.AuthorizationToken[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (global::Com.Amazon.Identity.Auth.Device.Dataobject.AuthorizationToken));
			} finally {
				// Every string reference is freed here whether the call returned or threw. The
				// array is handled separately just below.
				JNIEnv.DeleteLocalRef (native_code);
				JNIEnv.DeleteLocalRef (native_redirectUri);
				if (scopes != null) {
					// Copies Java-side changes to scopes back into the caller's array before its
					// local reference is dropped.
					JNIEnv.CopyArray (native_scopes, scopes);
					JNIEnv.DeleteLocalRef (native_scopes);
				}
				JNIEnv.DeleteLocalRef (native_directedId);
				GC.KeepAlive (scopes);
				GC.KeepAlive (appInfo);
				GC.KeepAlive (context);
			}
		}

		/// <summary>
		/// Delegate for Java-to-managed calls of the six-parameter getTokensFromCode.
		/// </summary>
		static Delegate cb_getTokensFromCode_Ljava_lang_String_Ljava_lang_String_arrayLjava_lang_String_Ljava_lang_String_Lcom_amazon_identity_auth_device_dataobject_AppInfo_Landroid_content_Context_;
#pragma warning disable 0169
		/// <summary>
		/// The delegate shape is JNIEnv, this, six argument handles and a returned array handle:
		/// nine IntPtr.
		/// </summary>
		static Delegate GetGetTokensFromCode_Ljava_lang_String_Ljava_lang_String_arrayLjava_lang_String_Ljava_lang_String_Lcom_amazon_identity_auth_device_dataobject_AppInfo_Landroid_content_Context_Handler ()
		{
			if (cb_getTokensFromCode_Ljava_lang_String_Ljava_lang_String_arrayLjava_lang_String_Ljava_lang_String_Lcom_amazon_identity_auth_device_dataobject_AppInfo_Landroid_content_Context_ == null)
				cb_getTokensFromCode_Ljava_lang_String_Ljava_lang_String_arrayLjava_lang_String_Ljava_lang_String_Lcom_amazon_identity_auth_device_dataobject_AppInfo_Landroid_content_Context_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_GetTokensFromCode_Ljava_lang_String_Ljava_lang_String_arrayLjava_lang_String_Ljava_lang_String_Lcom_amazon_identity_auth_device_dataobject_AppInfo_Landroid_content_Context_);
			return cb_getTokensFromCode_Ljava_lang_String_Ljava_lang_String_arrayLjava_lang_String_Ljava_lang_String_Lcom_amazon_identity_auth_device_dataobject_AppInfo_Landroid_content_Context_;
		}

		/// <summary>
		/// Java reaches this entry point when the six-parameter getTokensFromCode is overridden in
		/// a managed subclass.
		/// </summary>
		static IntPtr n_GetTokensFromCode_Ljava_lang_String_Ljava_lang_String_arrayLjava_lang_String_Ljava_lang_String_Lcom_amazon_identity_auth_device_dataobject_AppInfo_Landroid_content_Context_ (IntPtr jnienv, IntPtr native__this, IntPtr native_code, IntPtr native_redirectUri, IntPtr native_scopes, IntPtr native_directedId, IntPtr native_appInfo, IntPtr native_context)
		{
			global::Com.Amazon.Identity.Auth.Device.Endpoint.ServerCommunication __this = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Endpoint.ServerCommunication> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string code = JNIEnv.GetString (native_code, JniHandleOwnership.DoNotTransfer);
			string redirectUri = JNIEnv.GetString (native_redirectUri, JniHandleOwnership.DoNotTransfer);
			string[] scopes = (string[]) JNIEnv.GetArray (native_scopes, JniHandleOwnership.DoNotTransfer, typeof (string));
			string directedId = JNIEnv.GetString (native_directedId, JniHandleOwnership.DoNotTransfer);
			global::Com.Amazon.Identity.Auth.Device.Dataobject.AppInfo appInfo = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Dataobject.AppInfo> (native_appInfo, JniHandleOwnership.DoNotTransfer);
			global::Android.Content.Context context = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_context, JniHandleOwnership.DoNotTransfer);
			// The override's result is copied into a new Java array, whose local reference goes
			// back to Java.
			IntPtr __ret = JNIEnv.NewArray (__this.GetTokensFromCode (code, redirectUri, scopes, directedId, appInfo, context));
			// Writes any edits to scopes back into the Java caller's array.
			if (scopes != null)
				JNIEnv.CopyArray (scopes, native_scopes);
			return __ret;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.endpoint']/class[@name='ServerCommunication']/method[@name='getTokensFromCodePair' and count(parameter)=4 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='android.content.Context'] and parameter[4][@type='com.amazon.identity.auth.device.dataobject.AppInfo']]"
		[Register ("getTokensFromCodePair", "(Ljava/lang/String;Ljava/lang/String;Landroid/content/Context;Lcom/amazon/identity/auth/device/dataobject/AppInfo;)[Lcom/amazon/identity/auth/device/dataobject/AuthorizationToken;", "GetGetTokensFromCodePair_Ljava_lang_String_Ljava_lang_String_Landroid_content_Context_Lcom_amazon_identity_auth_device_dataobject_AppInfo_Handler")]
		public virtual unsafe global::Com.Amazon.Identity.Auth.Device.Dataobject.AuthorizationToken[] GetTokensFromCodePair (string userCode, string deviceCode, global::Android.Content.Context context, global::Com.Amazon.Identity.Auth.Device.Dataobject.AppInfo appInfo)
		{
			// Takes two strings and two objects and returns an array of AuthorizationToken. There
			// is no array input, so nothing is copied back.
			const string __id = "getTokensFromCodePair.(Ljava/lang/String;Ljava/lang/String;Landroid/content/Context;Lcom/amazon/identity/auth/device/dataobject/AppInfo;)[Lcom/amazon/identity/auth/device/dataobject/AuthorizationToken;";
			// Both code strings become local references, which the finally block releases.
			IntPtr native_userCode = JNIEnv.NewString (userCode);
			IntPtr native_deviceCode = JNIEnv.NewString (deviceCode);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [4];
				__args [0] = new JniArgumentValue (native_userCode);
				__args [1] = new JniArgumentValue (native_deviceCode);
				__args [2] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				__args [3] = new JniArgumentValue ((appInfo == null) ? IntPtr.Zero : ((global::Java.Lang.Object) appInfo).Handle);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				// Returns a managed AuthorizationToken[] built from the Java result, or null if
				// Java returned null.
				return (global::Com.Amazon.Identity.Auth.Device.Dataobject.AuthorizationToken[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (global::Com.Amazon.Identity.Auth.Device.Dataobject.AuthorizationToken));
			} finally {
				// Both string references are freed whether the call returned or threw.
				JNIEnv.DeleteLocalRef (native_userCode);
				JNIEnv.DeleteLocalRef (native_deviceCode);
				GC.KeepAlive (context);
				GC.KeepAlive (appInfo);
			}
		}

		/// <summary>
		/// Delegate for Java-to-managed getTokensFromCodePair calls, built on first request.
		/// </summary>
		static Delegate cb_getTokensFromCodePair_Ljava_lang_String_Ljava_lang_String_Landroid_content_Context_Lcom_amazon_identity_auth_device_dataobject_AppInfo_;
#pragma warning disable 0169
		/// <summary>
		/// The delegate shape is JNIEnv, this, four argument handles and a returned array handle:
		/// seven IntPtr.
		/// </summary>
		static Delegate GetGetTokensFromCodePair_Ljava_lang_String_Ljava_lang_String_Landroid_content_Context_Lcom_amazon_identity_auth_device_dataobject_AppInfo_Handler ()
		{
			if (cb_getTokensFromCodePair_Ljava_lang_String_Ljava_lang_String_Landroid_content_Context_Lcom_amazon_identity_auth_device_dataobject_AppInfo_ == null)
				cb_getTokensFromCodePair_Ljava_lang_String_Ljava_lang_String_Landroid_content_Context_Lcom_amazon_identity_auth_device_dataobject_AppInfo_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_GetTokensFromCodePair_Ljava_lang_String_Ljava_lang_String_Landroid_content_Context_Lcom_amazon_identity_auth_device_dataobject_AppInfo_);
			return cb_getTokensFromCodePair_Ljava_lang_String_Ljava_lang_String_Landroid_content_Context_Lcom_amazon_identity_auth_device_dataobject_AppInfo_;
		}

		/// <summary>
		/// Java reaches this entry point when getTokensFromCodePair is overridden in a managed
		/// subclass.
		/// </summary>
		static IntPtr n_GetTokensFromCodePair_Ljava_lang_String_Ljava_lang_String_Landroid_content_Context_Lcom_amazon_identity_auth_device_dataobject_AppInfo_ (IntPtr jnienv, IntPtr native__this, IntPtr native_userCode, IntPtr native_deviceCode, IntPtr native_context, IntPtr native_appInfo)
		{
			global::Com.Amazon.Identity.Auth.Device.Endpoint.ServerCommunication __this = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Endpoint.ServerCommunication> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string userCode = JNIEnv.GetString (native_userCode, JniHandleOwnership.DoNotTransfer);
			string deviceCode = JNIEnv.GetString (native_deviceCode, JniHandleOwnership.DoNotTransfer);
			global::Android.Content.Context context = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_context, JniHandleOwnership.DoNotTransfer);
			global::Com.Amazon.Identity.Auth.Device.Dataobject.AppInfo appInfo = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Dataobject.AppInfo> (native_appInfo, JniHandleOwnership.DoNotTransfer);
			// The token array is copied into a new Java array for the caller. No array argument
			// exists, so no copy-back follows.
			IntPtr __ret = JNIEnv.NewArray (__this.GetTokensFromCodePair (userCode, deviceCode, context, appInfo));
			return __ret;
		}
#pragma warning restore 0169
	}
}
