/*
 * Lets managed code call the three Java authorize overloads of a helper class, and lets Java call
 * back into managed overrides of them. Each Authorize turns its managed arguments into JNI values,
 * invokes the Java method by name and signature through _members, then frees the local references
 * it made and copies the scopes array back. The reverse path starts at a Get...Handler method,
 * which lazily caches a delegate to the matching n_Authorize. That method wraps the raw handles as
 * managed objects, calls the virtual Authorize and writes any changed scopes back into the Java
 * array. The overloads differ only by a trailing options Bundle and, in the last one, a leading
 * original request.
 */
using System;
using Android.Runtime;
using Java.Interop;

#nullable restore

namespace Com.Amazon.Identity.Auth.Device.Authorization {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.amazon.identity.auth.device.authorization']/class[@name='ThirdPartyAuthorizationHelper']"
	[global::Android.Runtime.Register ("com/amazon/identity/auth/device/authorization/ThirdPartyAuthorizationHelper", DoNotGenerateAcw=true)]
	public class ThirdPartyAuthorizationHelper : global::Com.Amazon.Identity.Auth.Device.Authorization.AuthorizationHelper {
		/// <summary>
		/// JNI handle of the Java class, taken from _members; it is the same value ThresholdClass
		/// returns.
		/// </summary>
		internal static IntPtr class_ref {
			get {
			return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Returning this type's table makes JNI calls made by the base class resolve against this
		/// Java class rather than the parent's.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// ThresholdClass and ThresholdType tell the runtime which managed type these bindings were
		/// declared for, so it can recognise instances of a managed subclass, whose calls must
		/// reach overrides.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Managed counterpart of ThresholdClass.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used when an existing Java object is wrapped; no Java constructor runs, and transfer
		/// decides whether this peer owns the passed reference.
		/// </summary>
		protected ThirdPartyAuthorizationHelper (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.amazon.identity.auth.device.authorization']/class[@name='ThirdPartyAuthorizationHelper']/constructor[@name='ThirdPartyAuthorizationHelper' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe ThirdPartyAuthorizationHelper () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A handle attached during base construction means the Java side already exists, so no
			// second Java object is made.
			if (Handle != IntPtr.Zero)
				return;

			// GetType() rather than this class's own type lets a managed subclass instantiate its
			// own Java class through the same ()V constructor.
			JniObjectReference o = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			// The handle is attached before FinishCreateInstance, so the Java constructor call
			// runs against a peer that already holds it.
			SetHandle (o.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.amazon.identity.auth.device.authorization']/class[@name='ThirdPartyAuthorizationHelper']/constructor[@name='ThirdPartyAuthorizationHelper' and count(parameter)=1 and parameter[1][@type='com.amazon.identity.auth.device.authorization.ThirdPartyServiceHelper']]"
		[Register (".ctor", "(Lcom/amazon/identity/auth/device/authorization/ThirdPartyServiceHelper;)V", "")]
		public unsafe ThirdPartyAuthorizationHelper (global::Com.Amazon.Identity.Auth.Device.Authorization.ThirdPartyServiceHelper thirdPartyServiceHelper) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Same early exit as the parameterless constructor.
			if (Handle != IntPtr.Zero)
				return;

			// One slot for the single constructor argument; the stack buffer lives only for this
			// call.
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A null helper is passed as Java null; otherwise the helper's existing handle is
			// borrowed, not duplicated.
			__args [0] = new JniArgumentValue ((thirdPartyServiceHelper == null) ? IntPtr.Zero : ((global::Java.Lang.Object) thirdPartyServiceHelper).Handle);
			JniObjectReference o = _members.InstanceMethods.StartCreateInstance ("(Lcom/amazon/identity/auth/device/authorization/ThirdPartyServiceHelper;)V", GetType (), __args);
			SetHandle (o.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("(Lcom/amazon/identity/auth/device/authorization/ThirdPartyServiceHelper;)V", this, __args);
			// Keeps the helper's managed peer reachable until the Java constructor has returned,
			// so its handle stays valid during the call.
			GC.KeepAlive (thirdPartyServiceHelper);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.authorization']/class[@name='ThirdPartyAuthorizationHelper']/method[@name='authorize' and count(parameter)=8 and parameter[1][@type='android.content.Context'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='java.lang.String'] and parameter[4][@type='java.lang.String'] and parameter[5][@type='java.lang.String[]'] and parameter[6][@type='boolean'] and parameter[7][@type='com.amazon.identity.auth.device.endpoint.TokenVendor'] and parameter[8][@type='com.amazon.identity.auth.device.authorization.api.AuthorizationListener']]"
		[Register ("authorize", "(Landroid/content/Context;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;[Ljava/lang/String;ZLcom/amazon/identity/auth/device/endpoint/TokenVendor;Lcom/amazon/identity/auth/device/authorization/api/AuthorizationListener;)V", "GetAuthorize_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_arrayLjava_lang_String_ZLcom_amazon_identity_auth_device_endpoint_TokenVendor_Lcom_amazon_identity_auth_device_authorization_api_AuthorizationListener_Handler")]
		public virtual unsafe void Authorize (global::Android.Content.Context context, string packageName, string clientId, string redirectURI, string[] requestedScopes, bool isBrowserFlow, global::Com.Amazon.Identity.Auth.Device.Endpoint.TokenVendor tokenVendor, global::Com.Amazon.Identity.Auth.Device.Authorization.Api.IAuthorizationListener listener)
		{
			// Each string becomes a new JNI local reference that the finally block deletes; Java
			// receives these, not the managed strings.
			IntPtr native_packageName = JNIEnv.NewString (packageName);
			IntPtr native_clientId = JNIEnv.NewString (clientId);
			IntPtr native_redirectURI = JNIEnv.NewString (redirectURI);
			// The managed scopes are copied into a new Java String[]; Java works on that array,
			// not on requestedScopes itself.
			IntPtr native_requestedScopes = JNIEnv.NewArray (requestedScopes);
			try {
				// Slots follow the Java parameter order: context 0, the three strings 1 to 3,
				// scopes 4, isBrowserFlow 5, tokenVendor 6, listener 7.
				JniArgumentValue* __args = stackalloc JniArgumentValue [8];
				__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				__args [1] = new JniArgumentValue (native_packageName);
				__args [2] = new JniArgumentValue (native_clientId);
				__args [3] = new JniArgumentValue (native_redirectURI);
				__args [4] = new JniArgumentValue (native_requestedScopes);
				// Stored as a JNI boolean, matching the Z in the signature.
				__args [5] = new JniArgumentValue (isBrowserFlow);
				__args [6] = new JniArgumentValue ((tokenVendor == null) ? IntPtr.Zero : ((global::Java.Lang.Object) tokenVendor).Handle);
				__args [7] = new JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
				// The key is the Java method name, a dot, then its JNI signature; it must match
				// the Java declaration exactly for the lookup to find the method.
				_members.InstanceMethods.InvokeVirtualVoidMethod ("authorize.(Landroid/content/Context;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;[Ljava/lang/String;ZLcom/amazon/identity/auth/device/endpoint/TokenVendor;Lcom/amazon/identity/auth/device/authorization/api/AuthorizationListener;)V", this, __args);
			} finally {
				// Cleanup runs whether or not the Java call throws, so the local references made
				// above are always released.
				JNIEnv.DeleteLocalRef (native_packageName);
				JNIEnv.DeleteLocalRef (native_clientId);
				JNIEnv.DeleteLocalRef (native_redirectURI);
				// Only a non-null managed array has a Java copy to read back; elements the Java
				// method changed are copied into requestedScopes before the Java array is freed.
				if (requestedScopes != null) {
					JNIEnv.CopyArray (native_requestedScopes, requestedScopes);
					JNIEnv.DeleteLocalRef (native_requestedScopes);
				}
				// Keeps the managed peers alive until after the call, so their borrowed handles
				// stay valid while Java uses them.
				GC.KeepAlive (context);
				GC.KeepAlive (requestedScopes);
				GC.KeepAlive (tokenVendor);
				GC.KeepAlive (listener);
			}
		}

#pragma warning disable 0169
		/// <summary>
		/// Caches the delegate for Java-to-managed calls so it is built once.
		/// </summary>
		static Delegate? cb_authorize_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_arrayLjava_lang_String_ZLcom_amazon_identity_auth_device_endpoint_TokenVendor_Lcom_amazon_identity_auth_device_authorization_api_AuthorizationListener_;

		/// <summary>
		/// Named in the Register attribute on the 8-argument Authorize; the runtime looks it up by
		/// that name to bind the Java method to n_Authorize for managed subclasses.
		/// </summary>
		static Delegate GetAuthorize_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_arrayLjava_lang_String_ZLcom_amazon_identity_auth_device_endpoint_TokenVendor_Lcom_amazon_identity_auth_device_authorization_api_AuthorizationListener_Handler ()
		{
			// The first call builds the delegate and later calls reuse it; the Action lists env,
			// this, then one raw value per Java parameter, with the bool in seventh place after
			// them, as in the signature.
			if (cb_authorize_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_arrayLjava_lang_String_ZLcom_amazon_identity_auth_device_endpoint_TokenVendor_Lcom_amazon_identity_auth_device_authorization_api_AuthorizationListener_ == null)
				cb_authorize_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_arrayLjava_lang_String_ZLcom_amazon_identity_auth_device_endpoint_TokenVendor_Lcom_amazon_identity_auth_device_authorization_api_AuthorizationListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, bool, IntPtr, IntPtr>) n_Authorize_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_arrayLjava_lang_String_ZLcom_amazon_identity_auth_device_endpoint_TokenVendor_Lcom_amazon_identity_auth_device_authorization_api_AuthorizationListener_);
			return cb_authorize_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_arrayLjava_lang_String_ZLcom_amazon_identity_auth_device_endpoint_TokenVendor_Lcom_amazon_identity_auth_device_authorization_api_AuthorizationListener_;
		}

		/// <summary>
		/// Runs when Java calls authorize on an object backed by a managed type; arguments arrive
		/// as raw JNI handles in signature order.
		/// </summary>
		static void n_Authorize_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_arrayLjava_lang_String_ZLcom_amazon_identity_auth_device_endpoint_TokenVendor_Lcom_amazon_identity_auth_device_authorization_api_AuthorizationListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_context, IntPtr native_packageName, IntPtr native_clientId, IntPtr native_redirectURI, IntPtr native_requestedScopes, bool isBrowserFlow, IntPtr native_tokenVendor, IntPtr native_listener)
		{
			// DoNotTransfer: the references still belong to the Java caller, so wrapping them
			// neither takes nor frees them.
			global::Com.Amazon.Identity.Auth.Device.Authorization.ThirdPartyAuthorizationHelper __this = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Authorization.ThirdPartyAuthorizationHelper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Android.Content.Context? context = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_context, JniHandleOwnership.DoNotTransfer);
			// The ! only silences nullability warnings; it changes no value at run time.
			string packageName = JNIEnv.GetString (native_packageName, JniHandleOwnership.DoNotTransfer)!;
			string clientId = JNIEnv.GetString (native_clientId, JniHandleOwnership.DoNotTransfer)!;
			string redirectURI = JNIEnv.GetString (native_redirectURI, JniHandleOwnership.DoNotTransfer)!;
			// The Java array is read into a new managed string[], so the managed override works on
			// this copy.
			string[] requestedScopes = (string[]) JNIEnv.GetArray (native_requestedScopes, JniHandleOwnership.DoNotTransfer, typeof (string));
			global::Com.Amazon.Identity.Auth.Device.Endpoint.TokenVendor? tokenVendor = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Endpoint.TokenVendor> (native_tokenVendor, JniHandleOwnership.DoNotTransfer);
			global::Com.Amazon.Identity.Auth.Device.Authorization.Api.IAuthorizationListener? listener = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Authorization.Api.IAuthorizationListener> (native_listener, JniHandleOwnership.DoNotTransfer);
			// A virtual call, so it reaches the managed override that caused Java to call in.
			__this.Authorize (context!, packageName, clientId, redirectURI, requestedScopes, isBrowserFlow, tokenVendor!, listener!);
			// Writes elements the override changed back into the Java array that the Java caller
			// still holds.
			if (requestedScopes != null)
				JNIEnv.CopyArray (requestedScopes, native_requestedScopes);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.authorization']/class[@name='ThirdPartyAuthorizationHelper']/method[@name='authorize' and count(parameter)=9 and parameter[1][@type='android.content.Context'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='java.lang.String'] and parameter[4][@type='java.lang.String'] and parameter[5][@type='java.lang.String[]'] and parameter[6][@type='boolean'] and parameter[7][@type='com.amazon.identity.auth.device.endpoint.TokenVendor'] and parameter[8][@type='com.amazon.identity.auth.device.authorization.api.AuthorizationListener'] and parameter[9][@type='android.os.Bundle']]"
		[Register ("authorize", "(Landroid/content/Context;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;[Ljava/lang/String;ZLcom/amazon/identity/auth/device/endpoint/TokenVendor;Lcom/amazon/identity/auth/device/authorization/api/AuthorizationListener;Landroid/os/Bundle;)V", "GetAuthorize_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_arrayLjava_lang_String_ZLcom_amazon_identity_auth_device_endpoint_TokenVendor_Lcom_amazon_identity_auth_device_authorization_api_AuthorizationListener_Landroid_os_Bundle_Handler")]
		public virtual unsafe void Authorize (global::Android.Content.Context context, string packageName, string clientId, string redirectURI, string[] requestedScopes, bool isBrowserFlow, global::Com.Amazon.Identity.Auth.Device.Endpoint.TokenVendor tokenVendor, global::Com.Amazon.Identity.Auth.Device.Authorization.Api.IAuthorizationListener listener, global::Android.OS.Bundle options)
		{
			// Same conversion and cleanup as the 8-argument overload, with a Bundle of options
			// appended as the ninth argument.
			IntPtr native_packageName = JNIEnv.NewString (packageName);
			IntPtr native_clientId = JNIEnv.NewString (clientId);
			IntPtr native_redirectURI = JNIEnv.NewString (redirectURI);
			IntPtr native_requestedScopes = JNIEnv.NewArray (requestedScopes);
			try {
				// Nine slots: indices 0 to 7 as in the 8-argument form, options at 8.
				JniArgumentValue* __args = stackalloc JniArgumentValue [9];
				__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				__args [1] = new JniArgumentValue (native_packageName);
				__args [2] = new JniArgumentValue (native_clientId);
				__args [3] = new JniArgumentValue (native_redirectURI);
				__args [4] = new JniArgumentValue (native_requestedScopes);
				__args [5] = new JniArgumentValue (isBrowserFlow);
				__args [6] = new JniArgumentValue ((tokenVendor == null) ? IntPtr.Zero : ((global::Java.Lang.Object) tokenVendor).Handle);
				__args [7] = new JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
				// A null options Bundle goes to Java as null; its handle is borrowed, so the
				// finally block deletes no reference for it.
				__args [8] = new JniArgumentValue ((options == null) ? IntPtr.Zero : ((global::Java.Lang.Object) options).Handle);
				// This signature differs from the 8-argument one only by the trailing
				// Landroid/os/Bundle; entry, so each overload resolves to its own Java method.
				_members.InstanceMethods.InvokeVirtualVoidMethod ("authorize.(Landroid/content/Context;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;[Ljava/lang/String;ZLcom/amazon/identity/auth/device/endpoint/TokenVendor;Lcom/amazon/identity/auth/device/authorization/api/AuthorizationListener;Landroid/os/Bundle;)V", this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_packageName);
				JNIEnv.DeleteLocalRef (native_clientId);
				JNIEnv.DeleteLocalRef (native_redirectURI);
				// Because this sits in finally, the read-back runs even if the Java method threw.
				if (requestedScopes != null) {
					JNIEnv.CopyArray (native_requestedScopes, requestedScopes);
					JNIEnv.DeleteLocalRef (native_requestedScopes);
				}
				GC.KeepAlive (context);
				GC.KeepAlive (requestedScopes);
				GC.KeepAlive (tokenVendor);
				GC.KeepAlive (listener);
				// options is kept alive with the other peers because only its borrowed handle was
				// passed.
				GC.KeepAlive (options);
			}
		}

#pragma warning disable 0169
		/// <summary>
		/// Separate cache for the Bundle overload; its delegate has one more parameter than the
		/// 8-argument one.
		/// </summary>
		static Delegate? cb_authorize_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_arrayLjava_lang_String_ZLcom_amazon_identity_auth_device_endpoint_TokenVendor_Lcom_amazon_identity_auth_device_authorization_api_AuthorizationListener_Landroid_os_Bundle_;

		/// <summary>
		/// Referenced by name from the Register attribute on the 9-argument Authorize.
		/// </summary>
		static Delegate GetAuthorize_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_arrayLjava_lang_String_ZLcom_amazon_identity_auth_device_endpoint_TokenVendor_Lcom_amazon_identity_auth_device_authorization_api_AuthorizationListener_Landroid_os_Bundle_Handler ()
		{
			// Eleven raw parameters: env, this, then nine for the Java arguments, with the bool in
			// eighth place overall.
			if (cb_authorize_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_arrayLjava_lang_String_ZLcom_amazon_identity_auth_device_endpoint_TokenVendor_Lcom_amazon_identity_auth_device_authorization_api_AuthorizationListener_Landroid_os_Bundle_ == null)
				cb_authorize_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_arrayLjava_lang_String_ZLcom_amazon_identity_auth_device_endpoint_TokenVendor_Lcom_amazon_identity_auth_device_authorization_api_AuthorizationListener_Landroid_os_Bundle_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, bool, IntPtr, IntPtr, IntPtr>) n_Authorize_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_arrayLjava_lang_String_ZLcom_amazon_identity_auth_device_endpoint_TokenVendor_Lcom_amazon_identity_auth_device_authorization_api_AuthorizationListener_Landroid_os_Bundle_);
			return cb_authorize_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_arrayLjava_lang_String_ZLcom_amazon_identity_auth_device_endpoint_TokenVendor_Lcom_amazon_identity_auth_device_authorization_api_AuthorizationListener_Landroid_os_Bundle_;
		}

		/// <summary>
		/// Java-to-managed path for the 9-argument form; apart from native_options it matches the
		/// 8-argument handler step for step.
		/// </summary>
		static void n_Authorize_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_arrayLjava_lang_String_ZLcom_amazon_identity_auth_device_endpoint_TokenVendor_Lcom_amazon_identity_auth_device_authorization_api_AuthorizationListener_Landroid_os_Bundle_ (IntPtr jnienv, IntPtr native__this, IntPtr native_context, IntPtr native_packageName, IntPtr native_clientId, IntPtr native_redirectURI, IntPtr native_requestedScopes, bool isBrowserFlow, IntPtr native_tokenVendor, IntPtr native_listener, IntPtr native_options)
		{
			global::Com.Amazon.Identity.Auth.Device.Authorization.ThirdPartyAuthorizationHelper __this = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Authorization.ThirdPartyAuthorizationHelper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Android.Content.Context? context = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_context, JniHandleOwnership.DoNotTransfer);
			string packageName = JNIEnv.GetString (native_packageName, JniHandleOwnership.DoNotTransfer)!;
			string clientId = JNIEnv.GetString (native_clientId, JniHandleOwnership.DoNotTransfer)!;
			string redirectURI = JNIEnv.GetString (native_redirectURI, JniHandleOwnership.DoNotTransfer)!;
			string[] requestedScopes = (string[]) JNIEnv.GetArray (native_requestedScopes, JniHandleOwnership.DoNotTransfer, typeof (string));
			global::Com.Amazon.Identity.Auth.Device.Endpoint.TokenVendor? tokenVendor = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Endpoint.TokenVendor> (native_tokenVendor, JniHandleOwnership.DoNotTransfer);
			global::Com.Amazon.Identity.Auth.Device.Authorization.Api.IAuthorizationListener? listener = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Authorization.Api.IAuthorizationListener> (native_listener, JniHandleOwnership.DoNotTransfer);
			// options is wrapped without taking ownership, like the other object arguments.
			global::Android.OS.Bundle? options = global::Java.Lang.Object.GetObject<global::Android.OS.Bundle> (native_options, JniHandleOwnership.DoNotTransfer);
			// The 9-argument virtual overload is called, so an override of that overload runs, not
			// the 8-argument one.
			__this.Authorize (context!, packageName, clientId, redirectURI, requestedScopes, isBrowserFlow, tokenVendor!, listener!, options!);
			// The scopes copy-back runs only after the override returns.
			if (requestedScopes != null)
				JNIEnv.CopyArray (requestedScopes, native_requestedScopes);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.authorization']/class[@name='ThirdPartyAuthorizationHelper']/method[@name='authorize' and count(parameter)=10 and parameter[1][@type='com.amazon.identity.auth.device.api.authorization.AuthorizeRequest'] and parameter[2][@type='android.content.Context'] and parameter[3][@type='java.lang.String'] and parameter[4][@type='java.lang.String'] and parameter[5][@type='java.lang.String'] and parameter[6][@type='java.lang.String[]'] and parameter[7][@type='boolean'] and parameter[8][@type='com.amazon.identity.auth.device.endpoint.TokenVendor'] and parameter[9][@type='com.amazon.identity.auth.device.authorization.api.AuthorizationListener'] and parameter[10][@type='android.os.Bundle']]"
		[Register ("authorize", "(Lcom/amazon/identity/auth/device/api/authorization/AuthorizeRequest;Landroid/content/Context;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;[Ljava/lang/String;ZLcom/amazon/identity/auth/device/endpoint/TokenVendor;Lcom/amazon/identity/auth/device/authorization/api/AuthorizationListener;Landroid/os/Bundle;)V", "GetAuthorize_Lcom_amazon_identity_auth_device_api_authorization_AuthorizeRequest_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_arrayLjava_lang_String_ZLcom_amazon_identity_auth_device_endpoint_TokenVendor_Lcom_amazon_identity_auth_device_authorization_api_AuthorizationListener_Landroid_os_Bundle_Handler")]
		public virtual unsafe void Authorize (global::Com.Amazon.Identity.Auth.Device.Api.Authorization.AuthorizeRequest originalRequest, global::Android.Content.Context context, string packageName, string clientId, string redirectURI, string[] requestedScopes, bool isBrowserFlow, global::Com.Amazon.Identity.Auth.Device.Endpoint.TokenVendor tokenVendor, global::Com.Amazon.Identity.Auth.Device.Authorization.Api.IAuthorizationListener listener, global::Android.OS.Bundle options)
		{
			// Adds the original request ahead of all other arguments, so every index of the
			// 9-argument form moves up by one.
			IntPtr native_packageName = JNIEnv.NewString (packageName);
			IntPtr native_clientId = JNIEnv.NewString (clientId);
			IntPtr native_redirectURI = JNIEnv.NewString (redirectURI);
			IntPtr native_requestedScopes = JNIEnv.NewArray (requestedScopes);
			try {
				// Ten slots: originalRequest 0, context 1, strings 2 to 4, scopes 5, isBrowserFlow
				// 6, tokenVendor 7, listener 8, options 9.
				JniArgumentValue* __args = stackalloc JniArgumentValue [10];
				// The request is passed as a borrowed handle, or Java null when it is null.
				__args [0] = new JniArgumentValue ((originalRequest == null) ? IntPtr.Zero : ((global::Java.Lang.Object) originalRequest).Handle);
				__args [1] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				__args [2] = new JniArgumentValue (native_packageName);
				__args [3] = new JniArgumentValue (native_clientId);
				__args [4] = new JniArgumentValue (native_redirectURI);
				__args [5] = new JniArgumentValue (native_requestedScopes);
				__args [6] = new JniArgumentValue (isBrowserFlow);
				__args [7] = new JniArgumentValue ((tokenVendor == null) ? IntPtr.Zero : ((global::Java.Lang.Object) tokenVendor).Handle);
				__args [8] = new JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
				__args [9] = new JniArgumentValue ((options == null) ? IntPtr.Zero : ((global::Java.Lang.Object) options).Handle);
				// The signature begins with the request type, which tells this method apart from
				// the 9-argument authorize of the same name.
				_members.InstanceMethods.InvokeVirtualVoidMethod ("authorize.(Lcom/amazon/identity/auth/device/api/authorization/AuthorizeRequest;Landroid/content/Context;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;[Ljava/lang/String;ZLcom/amazon/identity/auth/device/endpoint/TokenVendor;Lcom/amazon/identity/auth/device/authorization/api/AuthorizationListener;Landroid/os/Bundle;)V", this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_packageName);
				JNIEnv.DeleteLocalRef (native_clientId);
				JNIEnv.DeleteLocalRef (native_redirectURI);
				// As in the other overloads, changes made to the Java scopes array reach
				// requestedScopes only through this copy.
				if (requestedScopes != null) {
					JNIEnv.CopyArray (native_requestedScopes, requestedScopes);
					JNIEnv.DeleteLocalRef (native_requestedScopes);
				}
				// originalRequest is kept alive for the same reason as the other object arguments.
				GC.KeepAlive (originalRequest);
				GC.KeepAlive (context);
				GC.KeepAlive (requestedScopes);
				GC.KeepAlive (tokenVendor);
				GC.KeepAlive (listener);
				GC.KeepAlive (options);
			}
		}

#pragma warning disable 0169
		/// <summary>
		/// Cache for the request overload's delegate.
		/// </summary>
		static Delegate? cb_authorize_Lcom_amazon_identity_auth_device_api_authorization_AuthorizeRequest_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_arrayLjava_lang_String_ZLcom_amazon_identity_auth_device_endpoint_TokenVendor_Lcom_amazon_identity_auth_device_authorization_api_AuthorizationListener_Landroid_os_Bundle_;

		/// <summary>
		/// Referenced by name from the Register attribute on the 10-argument Authorize.
		/// </summary>
		static Delegate GetAuthorize_Lcom_amazon_identity_auth_device_api_authorization_AuthorizeRequest_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_arrayLjava_lang_String_ZLcom_amazon_identity_auth_device_endpoint_TokenVendor_Lcom_amazon_identity_auth_device_authorization_api_AuthorizationListener_Landroid_os_Bundle_Handler ()
		{
			// Twelve raw parameters: env, this, request, context, three strings, scopes, bool,
			// vendor, listener, options.
			if (cb_authorize_Lcom_amazon_identity_auth_device_api_authorization_AuthorizeRequest_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_arrayLjava_lang_String_ZLcom_amazon_identity_auth_device_endpoint_TokenVendor_Lcom_amazon_identity_auth_device_authorization_api_AuthorizationListener_Landroid_os_Bundle_ == null)
				cb_authorize_Lcom_amazon_identity_auth_device_api_authorization_AuthorizeRequest_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_arrayLjava_lang_String_ZLcom_amazon_identity_auth_device_endpoint_TokenVendor_Lcom_amazon_identity_auth_device_authorization_api_AuthorizationListener_Landroid_os_Bundle_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, bool, IntPtr, IntPtr, IntPtr>) n_Authorize_Lcom_amazon_identity_auth_device_api_authorization_AuthorizeRequest_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_arrayLjava_lang_String_ZLcom_amazon_identity_auth_device_endpoint_TokenVendor_Lcom_amazon_identity_auth_device_authorization_api_AuthorizationListener_Landroid_os_Bundle_);
			return cb_authorize_Lcom_amazon_identity_auth_device_api_authorization_AuthorizeRequest_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_arrayLjava_lang_String_ZLcom_amazon_identity_auth_device_endpoint_TokenVendor_Lcom_amazon_identity_auth_device_authorization_api_AuthorizationListener_Landroid_os_Bundle_;
		}

		/// <summary>
		/// Java-to-managed path for the 10-argument form.
		/// </summary>
		static void n_Authorize_Lcom_amazon_identity_auth_device_api_authorization_AuthorizeRequest_Landroid_content_Context_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_arrayLjava_lang_String_ZLcom_amazon_identity_auth_device_endpoint_TokenVendor_Lcom_amazon_identity_auth_device_authorization_api_AuthorizationListener_Landroid_os_Bundle_ (IntPtr jnienv, IntPtr native__this, IntPtr native_originalRequest, IntPtr native_context, IntPtr native_packageName, IntPtr native_clientId, IntPtr native_redirectURI, IntPtr native_requestedScopes, bool isBrowserFlow, IntPtr native_tokenVendor, IntPtr native_listener, IntPtr native_options)
		{
			global::Com.Amazon.Identity.Auth.Device.Authorization.ThirdPartyAuthorizationHelper __this = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Authorization.ThirdPartyAuthorizationHelper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// The request handle comes right after native__this, matching its leading place in the
			// Java signature.
			global::Com.Amazon.Identity.Auth.Device.Api.Authorization.AuthorizeRequest? originalRequest = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Api.Authorization.AuthorizeRequest> (native_originalRequest, JniHandleOwnership.DoNotTransfer);
			global::Android.Content.Context? context = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_context, JniHandleOwnership.DoNotTransfer);
			string packageName = JNIEnv.GetString (native_packageName, JniHandleOwnership.DoNotTransfer)!;
			string clientId = JNIEnv.GetString (native_clientId, JniHandleOwnership.DoNotTransfer)!;
			string redirectURI = JNIEnv.GetString (native_redirectURI, JniHandleOwnership.DoNotTransfer)!;
			string[] requestedScopes = (string[]) JNIEnv.GetArray (native_requestedScopes, JniHandleOwnership.DoNotTransfer, typeof (string));
			global::Com.Amazon.Identity.Auth.Device.Endpoint.TokenVendor? tokenVendor = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Endpoint.TokenVendor> (native_tokenVendor, JniHandleOwnership.DoNotTransfer);
			global::Com.Amazon.Identity.Auth.Device.Authorization.Api.IAuthorizationListener? listener = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Authorization.Api.IAuthorizationListener> (native_listener, JniHandleOwnership.DoNotTransfer);
			global::Android.OS.Bundle? options = global::Java.Lang.Object.GetObject<global::Android.OS.Bundle> (native_options, JniHandleOwnership.DoNotTransfer);
			// Arguments are passed in the same order they arrived, so the request stays first.
			__this.Authorize (originalRequest!, context!, packageName, clientId, redirectURI, requestedScopes, isBrowserFlow, tokenVendor!, listener!, options!);
			// Only the scopes need copying back; the request, context, vendor, listener and
			// options are object references that Java and managed code share.
			if (requestedScopes != null)
				JNIEnv.CopyArray (requestedScopes, native_requestedScopes);
		}
#pragma warning restore 0169

		/// <summary>
		/// Binds the managed type to the Java class name; every lookup by name and signature in
		/// this file goes through it, and static initialization sets it before any member above
		/// uses it.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/authorization/ThirdPartyAuthorizationHelper", typeof (ThirdPartyAuthorizationHelper));
	}
}
