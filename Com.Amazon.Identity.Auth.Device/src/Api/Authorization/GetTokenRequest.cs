/*
 * Lets managed code build and run token requests against a Java authorization library through JNI.
 * `GetTokenRequest` and its nested `Builder` each wrap a Java object. Every call is sent to a Java
 * method found by name and JNI signature, and every result is wrapped as a managed peer. A
 * `Builder` is created from a `RequestContext`, collects listeners and scopes through chained
 * calls, and `Build()` yields the request. `GetTokenListener` runs the other way: Java calls its
 * registered native `onError`/`onSuccess` hooks, which find the managed peer and run the subclass
 * override. `GetTokenListenerInvoker` wraps a Java listener that has no managed subclass and
 * forwards managed calls back to Java. Each class keeps one static `JniPeerMembers` table that
 * resolves its Java class and methods.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace Com.Amazon.Identity.Auth.Device.Api.Authorization {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.amazon.identity.auth.device.api.authorization']/class[@name='GetTokenRequest']"
	[global::Android.Runtime.Register ("com/amazon/identity/auth/device/api/authorization/GetTokenRequest", DoNotGenerateAcw=true)]
	public sealed class GetTokenRequest : global::Java.Lang.Object {
		/// <summary>
		/// Peer-member table for the Java class named here; every instance call below looks its
		/// Java method up through this table by a "name.signature" id.
		/// </summary>
		internal static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/api/authorization/GetTokenRequest", typeof (GetTokenRequest));

		/// <summary>
		/// JNI handle of the Java class. `new` hides the base class's member, so code naming this
		/// type gets this class and not the base's.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// The base `Java.Lang.Object` dispatches through this table, so it must return this
		/// class's own `_members` and not an inherited one.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Together with `ThresholdType`, reports to the base class which Java class and managed
		/// type this wrapper binds.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps a Java reference that already exists. `transfer` says whether the wrapper takes
		/// ownership of that reference. There is no public constructor, so instances come from
		/// `Builder.Build()` or from Java.
		/// </summary>
		internal GetTokenRequest (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.api.authorization']/class[@name='GetTokenRequest']/method[@name='addListener' and count(parameter)=1 and parameter[1][@type='com.amazon.identity.auth.device.api.authorization.GetTokenListener']]"
		[Register ("addListener", "(Lcom/amazon/identity/auth/device/api/authorization/GetTokenListener;)V", "")]
		public unsafe void AddListener (global::Com.Amazon.Identity.Auth.Device.Api.Authorization.GetTokenListener listener)
		{
			// The id joins the Java method name and its JNI signature. It must match the Java
			// method exactly, or method lookup fails at call time.
			const string __id = "addListener.(Lcom/amazon/identity/auth/device/api/authorization/GetTokenListener;)V";
			try {
				// A one-slot argument buffer on the stack, released when the method returns, so no
				// heap allocation is made per call.
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null listener is passed to Java as a null reference (`IntPtr.Zero`). The cast
				// to `Java.Lang.Object` is needed to reach `Handle`, because the parameter type is
				// the listener class.
				__args [0] = new JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
				// Calls the Java method with virtual dispatch on this object, so the Java override
				// runs.
				_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
			} finally {
				// Keeps the managed listener reachable until the Java call has returned, so its
				// handle cannot be released by collection in the middle of the call.
				GC.KeepAlive (listener);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.api.authorization']/class[@name='GetTokenRequest']/method[@name='addScope' and count(parameter)=1 and parameter[1][@type='com.amazon.identity.auth.device.api.authorization.Scope']]"
		[Register ("addScope", "(Lcom/amazon/identity/auth/device/api/authorization/Scope;)V", "")]
		public unsafe void AddScope (global::Com.Amazon.Identity.Auth.Device.Api.Authorization.IScope scope)
		{
			const string __id = "addScope.(Lcom/amazon/identity/auth/device/api/authorization/Scope;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// Scope is an interface on the managed side, so it is cast to `Java.Lang.Object`
				// to get the JNI handle. A null scope becomes a Java null.
				__args [0] = new JniArgumentValue ((scope == null) ? IntPtr.Zero : ((global::Java.Lang.Object) scope).Handle);
				_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
			} finally {
				GC.KeepAlive (scope);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.api.authorization']/class[@name='GetTokenRequest']/method[@name='addScopes' and count(parameter)=1 and parameter[1][@type='com.amazon.identity.auth.device.api.authorization.Scope[]']]"
		[Register ("addScopes", "([Lcom/amazon/identity/auth/device/api/authorization/Scope;)V", "")]
		public unsafe void AddScopes (params global::Com.Amazon.Identity.Auth.Device.Api.Authorization.IScope[] scopesToAdd)
		{
			const string __id = "addScopes.([Lcom/amazon/identity/auth/device/api/authorization/Scope;)V";
			// Builds a Java array from the managed array and returns a local reference to it,
			// which is passed as the single argument.
			IntPtr native_scopesToAdd = global::Android.Runtime.JNIEnv.NewArray (scopesToAdd);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_scopesToAdd);
				_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
			} finally {
				// The copy-back and release only happen for a non-null managed array, which is the
				// only case with a Java array to deal with.
				if (scopesToAdd != null) {
					// Copies the Java array elements back into the managed array, so any element
					// the Java side replaced is visible to the caller.
					global::Android.Runtime.JNIEnv.CopyArray (native_scopesToAdd, scopesToAdd);
					// Frees the local reference at once. Without this, repeated calls would fill
					// the JNI local reference table.
					global::Android.Runtime.JNIEnv.DeleteLocalRef (native_scopesToAdd);
				}
				GC.KeepAlive (scopesToAdd);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.api.authorization']/class[@name='GetTokenRequest']/method[@name='getAppInfo' and count(parameter)=0]"
		public unsafe global::Com.Amazon.Identity.Auth.Device.Dataobject.AppInfo AppInfo {
			// The attribute sits on the getter because the Java method is `getAppInfo`; the
			// property is only its managed name.
			[Register ("getAppInfo", "()Lcom/amazon/identity/auth/device/dataobject/AppInfo;", "")]
			get {
				const string __id = "getAppInfo.()Lcom/amazon/identity/auth/device/dataobject/AppInfo;";
				// `TransferLocalRef` hands the returned local reference to the wrapper, which
				// becomes responsible for releasing it. A Java null comes back as a managed null.
				return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Dataobject.AppInfo> (_members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.api.authorization']/class[@name='GetTokenRequest']/method[@name='getContext' and count(parameter)=0]"
		public unsafe global::Android.Content.Context Context {
			[Register ("getContext", "()Landroid/content/Context;", "")]
			get {
				const string __id = "getContext.()Landroid/content/Context;";
				// Same pattern as `AppInfo`: the Java `getContext` result is wrapped as an Android
				// `Context`.
				return global::Java.Lang.Object.GetObject<global::Android.Content.Context> (_members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.api.authorization']/class[@name='GetTokenRequest']/method[@name='getListener' and count(parameter)=0]"
		public unsafe global::Com.Amazon.Identity.Auth.Device.Api.Authorization.GetTokenListener Listener {
			[Register ("getListener", "()Lcom/amazon/identity/auth/device/api/authorization/GetTokenListener;", "")]
			get {
				const string __id = "getListener.()Lcom/amazon/identity/auth/device/api/authorization/GetTokenListener;";
				// The Java listener is wrapped as the abstract `GetTokenListener`. If it has no
				// managed subclass, the wrapper must be a concrete type such as
				// `GetTokenListenerInvoker`.
				return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Api.Authorization.GetTokenListener> (_members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.api.authorization']/class[@name='GetTokenRequest']/method[@name='getScopes' and count(parameter)=0]"
		public unsafe global::System.Collections.Generic.IList<global::Com.Amazon.Identity.Auth.Device.Api.Authorization.IScope> Scopes {
			[Register ("getScopes", "()Ljava/util/List;", "")]
			get {
				const string __id = "getScopes.()Ljava/util/List;";
				// The Java signature returns a raw `java.util.List`.
				// `JavaList<IScope>.FromJniHandle` wraps it as a typed `IList`, taking ownership
				// of the local reference.
				return global::Android.Runtime.JavaList<global::Com.Amazon.Identity.Auth.Device.Api.Authorization.IScope>.FromJniHandle (_members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// `$` is the JNI spelling of a nested class, so this binds the Java inner class
		/// `GetTokenRequest.Builder`.
		/// </summary>
		[Register ("com/amazon/identity/auth/device/api/authorization/GetTokenRequest$Builder", DoNotGenerateAcw=true)]
		public sealed class Builder : global::Java.Lang.Object {
			/// <summary>
			/// A separate table from the outer class's `_members`, because `Builder` methods are
			/// found on the nested Java class.
			/// </summary>
			internal static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/api/authorization/GetTokenRequest$Builder", typeof (Builder));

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
			/// Wraps an existing Java builder, for example when a chained call returns one.
			/// </summary>
			internal Builder (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			// Metadata.xml XPath constructor reference: path="/api/package[@name='com.amazon.identity.auth.device.api.authorization']/class[@name='GetTokenRequest.Builder']/constructor[@name='GetTokenRequest.Builder' and count(parameter)=1 and parameter[1][@type='com.amazon.identity.auth.device.api.workflow.RequestContext']]"
			[Register (".ctor", "(Lcom/amazon/identity/auth/device/api/workflow/RequestContext;)V", "")]
			public unsafe Builder (global::Com.Amazon.Identity.Auth.Device.Api.Workflow.RequestContext requestContext) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				// If a handle is already set, this peer is attached to an existing Java object,
				// and creating a second Java instance is skipped.
				if (Handle != IntPtr.Zero)
					return;

				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					// A null request context is passed to Java as a null reference.
					__args [0] = new JniArgumentValue ((requestContext == null) ? IntPtr.Zero : requestContext.Handle);

					// `Start` creates the Java instance for the constructor signature. `SetHandle`
					// binds this wrapper to it and takes over the local reference. `Finish` then
					// completes construction, which needs the handle already set.
					var __r = _members.InstanceMethods.StartCreateInstance ("(Lcom/amazon/identity/auth/device/api/workflow/RequestContext;)V", GetType (), __args);
					SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
					_members.InstanceMethods.FinishCreateInstance ("(Lcom/amazon/identity/auth/device/api/workflow/RequestContext;)V", this, __args);
				} finally {
					// Keeps the request context alive until the Java constructor has used its
					// handle.
					GC.KeepAlive (requestContext);
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.api.authorization']/class[@name='GetTokenRequest.Builder']/method[@name='addListener' and count(parameter)=1 and parameter[1][@type='com.amazon.identity.auth.device.api.authorization.GetTokenListener']]"
			[Register ("addListener", "(Lcom/amazon/identity/auth/device/api/authorization/GetTokenListener;)Lcom/amazon/identity/auth/device/api/authorization/GetTokenRequest$Builder;", "")]
			public unsafe global::Com.Amazon.Identity.Auth.Device.Api.Authorization.GetTokenRequest.Builder AddListener (global::Com.Amazon.Identity.Auth.Device.Api.Authorization.GetTokenListener listener)
			{
				// Same name as the request's `addListener` but with a different signature, because
				// the builder form returns the builder. The id must carry the full return type.
				const string __id = "addListener.(Lcom/amazon/identity/auth/device/api/authorization/GetTokenListener;)Lcom/amazon/identity/auth/device/api/authorization/GetTokenRequest$Builder;";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
					// The Java return value is wrapped as a `Builder`, so calls can be chained.
					// The new local reference is owned by the returned wrapper.
					global::Com.Amazon.Identity.Auth.Device.Api.Authorization.GetTokenRequest.Builder __result = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Api.Authorization.GetTokenRequest.Builder> (_members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args).Handle, JniHandleOwnership.TransferLocalRef);
					return __result;
				} finally {
					GC.KeepAlive (listener);
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.api.authorization']/class[@name='GetTokenRequest.Builder']/method[@name='addScope' and count(parameter)=1 and parameter[1][@type='com.amazon.identity.auth.device.api.authorization.Scope']]"
			[Register ("addScope", "(Lcom/amazon/identity/auth/device/api/authorization/Scope;)Lcom/amazon/identity/auth/device/api/authorization/GetTokenRequest$Builder;", "")]
			public unsafe global::Com.Amazon.Identity.Auth.Device.Api.Authorization.GetTokenRequest.Builder AddScope (global::Com.Amazon.Identity.Auth.Device.Api.Authorization.IScope scope)
			{
				const string __id = "addScope.(Lcom/amazon/identity/auth/device/api/authorization/Scope;)Lcom/amazon/identity/auth/device/api/authorization/GetTokenRequest$Builder;";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue ((scope == null) ? IntPtr.Zero : ((global::Java.Lang.Object) scope).Handle);
					// As with `AddListener`, the returned Java builder is wrapped for chaining,
					// and the scope is kept alive past the call.
					global::Com.Amazon.Identity.Auth.Device.Api.Authorization.GetTokenRequest.Builder __result = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Api.Authorization.GetTokenRequest.Builder> (_members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args).Handle, JniHandleOwnership.TransferLocalRef);
					return __result;
				} finally {
					GC.KeepAlive (scope);
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.api.authorization']/class[@name='GetTokenRequest.Builder']/method[@name='addScopes' and count(parameter)=1 and parameter[1][@type='com.amazon.identity.auth.device.api.authorization.Scope[]']]"
			[Register ("addScopes", "([Lcom/amazon/identity/auth/device/api/authorization/Scope;)Lcom/amazon/identity/auth/device/api/authorization/GetTokenRequest$Builder;", "")]
			public unsafe global::Com.Amazon.Identity.Auth.Device.Api.Authorization.GetTokenRequest.Builder AddScopes (params global::Com.Amazon.Identity.Auth.Device.Api.Authorization.IScope[] scopes)
			{
				const string __id = "addScopes.([Lcom/amazon/identity/auth/device/api/authorization/Scope;)Lcom/amazon/identity/auth/device/api/authorization/GetTokenRequest$Builder;";
				// Converts the managed params array into a Java array reference. The `finally`
				// block below copies its elements back and releases it when `scopes` is non-null.
				IntPtr native_scopes = global::Android.Runtime.JNIEnv.NewArray (scopes);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_scopes);
					// The result is wrapped before the `finally` block runs, so the Java array is
					// only released after the Java call has finished with it.
					global::Com.Amazon.Identity.Auth.Device.Api.Authorization.GetTokenRequest.Builder __result = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Api.Authorization.GetTokenRequest.Builder> (_members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args).Handle, JniHandleOwnership.TransferLocalRef);
					return __result;
				} finally {
					if (scopes != null) {
						global::Android.Runtime.JNIEnv.CopyArray (native_scopes, scopes);
						global::Android.Runtime.JNIEnv.DeleteLocalRef (native_scopes);
					}
					GC.KeepAlive (scopes);
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.api.authorization']/class[@name='GetTokenRequest.Builder']/method[@name='build' and count(parameter)=0]"
			[Register ("build", "()Lcom/amazon/identity/auth/device/api/authorization/GetTokenRequest;", "")]
			public unsafe global::Com.Amazon.Identity.Auth.Device.Api.Authorization.GetTokenRequest Build ()
			{
				const string __id = "build.()Lcom/amazon/identity/auth/device/api/authorization/GetTokenRequest;";
				// Takes no arguments, so `null` is passed for the argument buffer. The returned
				// Java request is wrapped through `GetTokenRequest`'s internal constructor.
				return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Api.Authorization.GetTokenRequest> (_members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}

		}
	}

	/// <summary>
	/// A managed subclass of `GetTokenListener` receives token results: Java calls
	/// `onError`/`onSuccess` on the Java object, and the handlers below send them to the overrides.
	/// </summary>
	[global::Android.Runtime.Register ("com/amazon/identity/auth/device/api/authorization/GetTokenListener", DoNotGenerateAcw = true)]
	public abstract class GetTokenListener : global::Java.Lang.Object, global::Com.Amazon.Identity.Auth.Device.Api.IListener {
		/// <summary>
		/// Looks up the Java listener class. Its virtual calls reach a subclass's overrides through
		/// the handlers named in the `Register` attributes.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/api/authorization/GetTokenListener", typeof (GetTokenListener));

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
		/// Protected so that subclasses and the invoker can wrap an existing Java listener without
		/// creating a new one.
		/// </summary>
		protected GetTokenListener (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.amazon.identity.auth.device.api.authorization']/class[@name='GetTokenListener']/constructor[@name='GetTokenListener' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe GetTokenListener () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// If the handle was set by an earlier step, this object is already tied to a Java
			// instance, and creating another would orphan one of them.
			if (Handle != IntPtr.Zero)
				return;

			// `GetType()` is used instead of the declared type, so a subclass's Java type is the
			// one created and Java calls reach that subclass's overrides.
			var __r = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		/// <summary>
		/// Cached native callback for `onError`. It is built on the first request and reused after
		/// that.
		/// </summary>
		static Delegate cb_onError_Lcom_amazon_identity_auth_device_AuthError_;
#pragma warning disable 0169
		/// <summary>
		/// Named in the `Register` attribute on `OnError`. When native methods are registered, this
		/// getter is called to get the delegate that Java's `onError` runs.
		/// </summary>
		static Delegate GetOnError_Lcom_amazon_identity_auth_device_AuthError_Handler ()
		{
			if (cb_onError_Lcom_amazon_identity_auth_device_AuthError_ == null)
				cb_onError_Lcom_amazon_identity_auth_device_AuthError_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnError_Lcom_amazon_identity_auth_device_AuthError_);
			return cb_onError_Lcom_amazon_identity_auth_device_AuthError_;
		}

		/// <summary>
		/// Entry point from Java: the JNI environment, the Java `this`, and the `AuthError`
		/// argument. `DoNotTransfer` is used because these references belong to the JNI call and
		/// must not be released by the wrappers.
		/// </summary>
		static void n_OnError_Lcom_amazon_identity_auth_device_AuthError_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Amazon.Identity.Auth.Device.Api.Authorization.GetTokenListener __this = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Api.Authorization.GetTokenListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Amazon.Identity.Auth.Device.AuthError p0 = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.AuthError> (native_p0, JniHandleOwnership.DoNotTransfer);
			// Virtual call, so the subclass's `OnError` override runs. A Java null argument
			// arrives as a null `p0`.
			__this.OnError (p0);
		}
#pragma warning restore 0169

		static Delegate cb_onSuccess_Lcom_amazon_identity_auth_device_api_authorization_GetTokenResult_;
#pragma warning disable 0169
		/// <summary>
		/// Same lazy-delegate pattern as `onError`, here tying Java's `onSuccess` to the static
		/// callback below.
		/// </summary>
		static Delegate GetOnSuccess_Lcom_amazon_identity_auth_device_api_authorization_GetTokenResult_Handler ()
		{
			if (cb_onSuccess_Lcom_amazon_identity_auth_device_api_authorization_GetTokenResult_ == null)
				cb_onSuccess_Lcom_amazon_identity_auth_device_api_authorization_GetTokenResult_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnSuccess_Lcom_amazon_identity_auth_device_api_authorization_GetTokenResult_);
			return cb_onSuccess_Lcom_amazon_identity_auth_device_api_authorization_GetTokenResult_;
		}

		static void n_OnSuccess_Lcom_amazon_identity_auth_device_api_authorization_GetTokenResult_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			// Finds the managed peer for the Java `this` that received the callback. Its runtime
			// type decides which `OnSuccess` override runs.
			global::Com.Amazon.Identity.Auth.Device.Api.Authorization.GetTokenListener __this = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Api.Authorization.GetTokenListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Amazon.Identity.Auth.Device.Api.Authorization.GetTokenResult p0 = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Api.Authorization.GetTokenResult> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnSuccess (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Meets the generic listener interface. `JavaCast` converts the untyped Java object to
		/// `AuthError` by checking its Java type, then the typed override is called.
		/// </summary>
		void global::Com.Amazon.Identity.Auth.Device.Api.IListener.OnError (global::Java.Lang.Object p0)
		{
			OnError (p0.JavaCast<global::Com.Amazon.Identity.Auth.Device.AuthError> ());
		}


		/// <summary>
		/// Same as the `OnError` bridge: the untyped result is cast to `GetTokenResult` before the
		/// typed `OnSuccess` runs.
		/// </summary>
		void global::Com.Amazon.Identity.Auth.Device.Api.IListener.OnSuccess (global::Java.Lang.Object p0)
		{
			OnSuccess (p0.JavaCast<global::Com.Amazon.Identity.Auth.Device.Api.Authorization.GetTokenResult> ());
		}


		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.api.authorization']/class[@name='GetTokenListener']/method[@name='onError' and count(parameter)=1 and parameter[1][@type='com.amazon.identity.auth.device.AuthError']]"
		[Register ("onError", "(Lcom/amazon/identity/auth/device/AuthError;)V", "GetOnError_Lcom_amazon_identity_auth_device_AuthError_Handler")]
		public abstract void OnError (global::Com.Amazon.Identity.Auth.Device.AuthError p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.api.authorization']/class[@name='GetTokenListener']/method[@name='onSuccess' and count(parameter)=1 and parameter[1][@type='com.amazon.identity.auth.device.api.authorization.GetTokenResult']]"
		[Register ("onSuccess", "(Lcom/amazon/identity/auth/device/api/authorization/GetTokenResult;)V", "GetOnSuccess_Lcom_amazon_identity_auth_device_api_authorization_GetTokenResult_Handler")]
		public abstract void OnSuccess (global::Com.Amazon.Identity.Auth.Device.Api.Authorization.GetTokenResult p0);
	}

	/// <summary>
	/// Bound to the same Java class as `GetTokenListener`. It gives a concrete managed type for
	/// Java listeners that have no managed subclass, since the abstract class cannot be
	/// instantiated.
	/// </summary>
	[global::Android.Runtime.Register ("com/amazon/identity/auth/device/api/authorization/GetTokenListener", DoNotGenerateAcw=true)]
	internal class GetTokenListenerInvoker : GetTokenListener {
		/// <summary>
		/// Its own table, so that `ThresholdType` reports the invoker type and not the abstract
		/// base.
		/// </summary>
		internal static new readonly JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/api/authorization/GetTokenListener", typeof (GetTokenListenerInvoker));

		/// <summary>
		/// Only wraps existing Java objects. It never creates a Java listener, so there is no
		/// public parameterless constructor.
		/// </summary>
		public GetTokenListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) {}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.api.authorization']/class[@name='GetTokenListener']/method[@name='onError' and count(parameter)=1 and parameter[1][@type='com.amazon.identity.auth.device.AuthError']]"
		[Register ("onError", "(Lcom/amazon/identity/auth/device/AuthError;)V", "GetOnError_Lcom_amazon_identity_auth_device_AuthError_Handler")]
		public override unsafe void OnError (global::Com.Amazon.Identity.Auth.Device.AuthError p0)
		{
			const string __id = "onError.(Lcom/amazon/identity/auth/device/AuthError;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// `AuthError` is cast to `Java.Lang.Throwable` to reach its handle. A null error
				// is passed on as a Java null.
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Throwable) p0).Handle);
				// Forwards the managed call to the Java listener's `onError` with virtual
				// dispatch, so the Java object's own implementation handles it.
				_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
			} finally {
				GC.KeepAlive (p0);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.api.authorization']/class[@name='GetTokenListener']/method[@name='onSuccess' and count(parameter)=1 and parameter[1][@type='com.amazon.identity.auth.device.api.authorization.GetTokenResult']]"
		[Register ("onSuccess", "(Lcom/amazon/identity/auth/device/api/authorization/GetTokenResult;)V", "GetOnSuccess_Lcom_amazon_identity_auth_device_api_authorization_GetTokenResult_Handler")]
		public override unsafe void OnSuccess (global::Com.Amazon.Identity.Auth.Device.Api.Authorization.GetTokenResult p0)
		{
			const string __id = "onSuccess.(Lcom/amazon/identity/auth/device/api/authorization/GetTokenResult;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				// Forwards to the Java `onSuccess` the same way, with `p0` kept alive until the
				// call returns.
				_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
			} finally {
				GC.KeepAlive (p0);
			}
		}
	}
}
