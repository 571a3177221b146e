/*
 * Turns a scope name, optionally with JSON data, into a Java scope object usable as an IScope,
 * such as the values passed to AddScope or GetToken. Both ScopeNamed overloads convert the .NET
 * string into a temporary Java string and call a static Java factory. Each wraps the result as
 * IScope and frees the temporary string in a finally block. GenericScope is a scope class whose
 * Name and ScopeData properties read their values from Java on every access.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Amazon.Identity.Auth.Device.Api.Authorization {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.amazon.identity.auth.device.api.authorization']/class[@name='ScopeFactory']"
	[global::Android.Runtime.Register ("com/amazon/identity/auth/device/api/authorization/ScopeFactory", DoNotGenerateAcw=true)]
	public sealed class ScopeFactory : global::Java.Lang.Object {

		/// <summary>
		/// Looks up the static factory methods by "name.signature" keys. The two overloads share a
		/// name and differ only in signature.
		/// </summary>
		internal static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/api/authorization/ScopeFactory", typeof (ScopeFactory));

		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers => _members;

		protected override IntPtr ThresholdClass => _members.JniPeerType.PeerReference.Handle;

		protected override global::System.Type ThresholdType => _members.ManagedPeerType;

		internal ScopeFactory (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.api.authorization']/class[@name='ScopeFactory']/method[@name='scopeNamed' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("scopeNamed", "(Ljava/lang/String;)Lcom/amazon/identity/auth/device/api/authorization/Scope;", "")]
		public static unsafe global::Com.Amazon.Identity.Auth.Device.Api.Authorization.IScope ScopeNamed (string name)
		{
			// JNI needs a Java string object, so the name is copied into one. Its local reference
			// is freed in the finally block, including when the Java call throws.
			IntPtr native_name = JNIEnv.NewString (name);
			try {
				const string __id = "scopeNamed.(Ljava/lang/String;)Lcom/amazon/identity/auth/device/api/authorization/Scope;";
				var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_name);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				// The result is wrapped as IScope before the finally block frees the temporary
				// name string.
				return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Api.Authorization.IScope> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_name);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.api.authorization']/class[@name='ScopeFactory']/method[@name='scopeNamed' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='org.json.JSONObject']]"
		[Register ("scopeNamed", "(Ljava/lang/String;Lorg/json/JSONObject;)Lcom/amazon/identity/auth/device/api/authorization/Scope;", "")]
		public static unsafe global::Com.Amazon.Identity.Auth.Device.Api.Authorization.IScope ScopeNamed (string name, global::Org.Json.JSONObject scopeData)
		{
			// Same temporary Java string as in the one-argument overload, freed the same way.
			IntPtr native_name = JNIEnv.NewString (name);
			try {
				const string __id = "scopeNamed.(Ljava/lang/String;Lorg/json/JSONObject;)Lcom/amazon/identity/auth/device/api/authorization/Scope;";
				var __args = stackalloc global::Java.Interop.JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_name);
				// scopeData is passed as its Java handle, or as a null reference when it is null.
				__args [1] = new JniArgumentValue ((scopeData == null) ? IntPtr.Zero : ((global::Java.Lang.Object) scopeData).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				var __r = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Api.Authorization.IScope> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				// Keeps scopeData reachable until after the Java call has returned and the result
				// is wrapped.
				GC.KeepAlive (scopeData);
				return __r;
			} finally {
				JNIEnv.DeleteLocalRef (native_name);
			}
		}
		// Metadata.xml XPath class reference: path="/api/package[@name='com.amazon.identity.auth.device.api.authorization']/class[@name='ScopeFactory']/class[@name='GenericScope']"
		[global::Android.Runtime.Register ("com/amazon/identity/auth/device/api/authorization/ScopeFactory$GenericScope", DoNotGenerateAcw=true)]
		public sealed class GenericScope : global::Java.Lang.Object, global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable, global::Com.Amazon.Identity.Auth.Device.Api.Authorization.IScope {

			/// <summary>
			/// Table for the nested Java class, named with the "$GenericScope" JNI form.
			/// </summary>
			internal static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/api/authorization/ScopeFactory$GenericScope", typeof (GenericScope));

			internal static new IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			public override global::Java.Interop.JniPeerMembers JniPeerMembers => _members;

			protected override IntPtr ThresholdClass => _members.JniPeerType.PeerReference.Handle;

			protected override global::System.Type ThresholdType => _members.ManagedPeerType;

			/// <summary>
			/// Used when a Java object of this class is wrapped, for example one returned through
			/// an IScope-typed call.
			/// </summary>
			internal GenericScope (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.api.authorization']/class[@name='ScopeFactory']/class[@name='GenericScope']/method[@name='getName' and count(parameter)=0]"
			[Register ("getName", "()Ljava/lang/String;", "")]
			public unsafe string Name {
				get {
					const string __id = "getName.()Ljava/lang/String;";
					var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
					// GetString turns the Java string into a .NET string and releases the local
					// reference; a null Java string gives null.
					return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.api.authorization']/class[@name='ScopeFactory']/class[@name='GenericScope']/method[@name='getScopeData' and count(parameter)=0]"
			[Register ("getScopeData", "()Lorg/json/JSONObject;", "")]
			public unsafe global::Org.Json.JSONObject ScopeData {
				get {
					const string __id = "getScopeData.()Lorg/json/JSONObject;";
					var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
					// Wraps the returned JSONObject and takes ownership of its local reference.
					return global::Java.Lang.Object.GetObject<global::Org.Json.JSONObject> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

		}

	}
}
