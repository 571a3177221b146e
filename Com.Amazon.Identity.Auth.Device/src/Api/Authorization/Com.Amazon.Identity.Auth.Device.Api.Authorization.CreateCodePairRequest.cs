/*
 * Wraps a Java request object that holds a Context, listeners and a list of scopes, together with
 * the nested Builder that assembles one. A caller creates a Builder from a RequestContext and
 * chains AddListener, AddScope and AddScopes, each of which returns the builder reference Java
 * hands back. Build then returns the request. The request's properties read their values from Java
 * on every access, and its own Add methods change the Java object in place. Each class looks up
 * its Java methods in its own _members table by "name.signature" keys.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Amazon.Identity.Auth.Device.Api.Authorization {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.amazon.identity.auth.device.api.authorization']/class[@name='CreateCodePairRequest']"
	[global::Android.Runtime.Register ("com/amazon/identity/auth/device/api/authorization/CreateCodePairRequest", DoNotGenerateAcw=true)]
	public sealed class CreateCodePairRequest : global::Java.Lang.Object {

		/// <summary>
		/// Table for the request class. The nested Builder has a separate table for its own Java
		/// class, so each key must be looked up in the matching table.
		/// </summary>
		internal static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/api/authorization/CreateCodePairRequest", typeof (CreateCodePairRequest));

		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers => _members;

		protected override IntPtr ThresholdClass => _members.JniPeerType.PeerReference.Handle;

		protected override global::System.Type ThresholdType => _members.ManagedPeerType;

		/// <summary>
		/// This is the only constructor and it is internal, so outside this assembly a request
		/// comes from Builder.Build or from a Java return value.
		/// </summary>
		internal CreateCodePairRequest (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.api.authorization']/class[@name='CreateCodePairRequest']/method[@name='getAppInfo' and count(parameter)=0]"
		[Register ("getAppInfo", "()Lcom/amazon/identity/auth/device/dataobject/AppInfo;", "")]
		public unsafe global::Com.Amazon.Identity.Auth.Device.Dataobject.AppInfo AppInfo {
			get {
				const string __id = "getAppInfo.()Lcom/amazon/identity/auth/device/dataobject/AppInfo;";
				// InvokeAbstractObjectMethod dispatches on the Java object's own class. Nothing is
				// cached on the managed side, so every read crosses JNI.
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
				// The wrapper takes ownership of the returned local reference.
				return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Dataobject.AppInfo> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.api.authorization']/class[@name='CreateCodePairRequest']/method[@name='getContext' and count(parameter)=0]"
		[Register ("getContext", "()Landroid/content/Context;", "")]
		public unsafe global::Android.Content.Context Context {
			get {
				const string __id = "getContext.()Landroid/content/Context;";
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
				return global::Java.Lang.Object.GetObject<global::Android.Content.Context> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.api.authorization']/class[@name='CreateCodePairRequest']/method[@name='getListener' and count(parameter)=0]"
		[Register ("getListener", "()Lcom/amazon/identity/auth/device/api/authorization/CodePairListener;", "")]
		public unsafe global::Com.Amazon.Identity.Auth.Device.Api.Authorization.CodePairListener Listener {
			get {
				const string __id = "getListener.()Lcom/amazon/identity/auth/device/api/authorization/CodePairListener;";
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
				return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Api.Authorization.CodePairListener> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.api.authorization']/class[@name='CreateCodePairRequest']/method[@name='getScopes' and count(parameter)=0]"
		[Register ("getScopes", "()Ljava/util/List;", "")]
		public unsafe global::System.Collections.Generic.IList<global::Com.Amazon.Identity.Auth.Device.Api.Authorization.IScope> Scopes {
			get {
				const string __id = "getScopes.()Ljava/util/List;";
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
				// Wraps the returned java.util.List as an IList of IScope, taking ownership of the
				// local reference.
				return global::Android.Runtime.JavaList<global::Com.Amazon.Identity.Auth.Device.Api.Authorization.IScope>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.api.authorization']/class[@name='CreateCodePairRequest']/method[@name='addListener' and count(parameter)=1 and parameter[1][@type='com.amazon.identity.auth.device.api.authorization.CodePairListener']]"
		[Register ("addListener", "(Lcom/amazon/identity/auth/device/api/authorization/CodePairListener;)V", "")]
		public unsafe void AddListener (global::Com.Amazon.Identity.Auth.Device.Api.Authorization.CodePairListener listener)
		{
			const string __id = "addListener.(Lcom/amazon/identity/auth/device/api/authorization/CodePairListener;)V";
			var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			// A null listener goes to Java as a null reference.
			__args [0] = new JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
			// Changes the Java request in place; there is no return value to wrap.
			_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
			GC.KeepAlive (listener);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.api.authorization']/class[@name='CreateCodePairRequest']/method[@name='addScope' and count(parameter)=1 and parameter[1][@type='com.amazon.identity.auth.device.api.authorization.Scope']]"
		[Register ("addScope", "(Lcom/amazon/identity/auth/device/api/authorization/Scope;)V", "")]
		public unsafe void AddScope (global::Com.Amazon.Identity.Auth.Device.Api.Authorization.IScope scope)
		{
			const string __id = "addScope.(Lcom/amazon/identity/auth/device/api/authorization/Scope;)V";
			var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((scope == null) ? IntPtr.Zero : ((global::Java.Lang.Object) scope).Handle);
			_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
			GC.KeepAlive (scope);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.api.authorization']/class[@name='CreateCodePairRequest']/method[@name='addScopes' and count(parameter)=1 and parameter[1][@type='com.amazon.identity.auth.device.api.authorization.Scope[]']]"
		[Register ("addScopes", "([Lcom/amazon/identity/auth/device/api/authorization/Scope;)V", "")]
		public unsafe void AddScopes (params global::Com.Amazon.Identity.Auth.Device.Api.Authorization.IScope[] scopesToAdd)
		{
			const string __id = "addScopes.([Lcom/amazon/identity/auth/device/api/authorization/Scope;)V";
			// Because of params, callers may pass scopes one by one. They are put into a new Java
			// Scope[] for the call, so AddScopes(a, b) sends a two-element array.
			IntPtr native_scopesToAdd = global::Android.Runtime.JNIEnv.NewArray (scopesToAdd);
			try {
				var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_scopesToAdd);
				_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
			} finally {
				// Runs even if Java throws. A null array has nothing to copy back or free, so it
				// is skipped.
				if (scopesToAdd != null) {
					// Copies the Java array's elements back into scopesToAdd, then frees the local
					// array reference.
					global::Android.Runtime.JNIEnv.CopyArray (native_scopesToAdd, scopesToAdd);
					global::Android.Runtime.JNIEnv.DeleteLocalRef (native_scopesToAdd);
					GC.KeepAlive (scopesToAdd);
				}
			}
		}

		// Metadata.xml XPath class reference: path="/api/package[@name='com.amazon.identity.auth.device.api.authorization']/class[@name='CreateCodePairRequest']/class[@name='Builder']"
		[global::Android.Runtime.Register ("com/amazon/identity/auth/device/api/authorization/CreateCodePairRequest$Builder", DoNotGenerateAcw=true)]
		public sealed class Builder : global::Java.Lang.Object {

			/// <summary>
			/// Builder's own table, keyed by the "$Builder" JNI name that Java uses for a nested
			/// class.
			/// </summary>
			internal static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/api/authorization/CreateCodePairRequest$Builder", typeof (Builder));

			internal static new IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			public override global::Java.Interop.JniPeerMembers JniPeerMembers => _members;

			protected override IntPtr ThresholdClass => _members.JniPeerType.PeerReference.Handle;

			protected override global::System.Type ThresholdType => _members.ManagedPeerType;

			/// <summary>
			/// Wraps an existing Java builder, for example the one returned from each Add method.
			/// </summary>
			internal Builder (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			// Metadata.xml XPath constructor reference: path="/api/package[@name='com.amazon.identity.auth.device.api.authorization']/class[@name='CreateCodePairRequest']/class[@name='Builder']/constructor[@name='CreateCodePairRequest.Builder' and count(parameter)=1 and parameter[1][@type='com.amazon.identity.auth.device.api.workflow.RequestContext']]"
			[Register (".ctor", "(Lcom/amazon/identity/auth/device/api/workflow/RequestContext;)V", "")]
			public unsafe Builder (global::Com.Amazon.Identity.Auth.Device.Api.Workflow.RequestContext requestContext) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				// If a Java object is already attached to this wrapper, constructing another is
				// skipped.
				if (Handle != IntPtr.Zero)
					return;

				const string __id = "(Lcom/amazon/identity/auth/device/api/workflow/RequestContext;)V";
				var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				// The RequestContext is the constructor's single argument; null is sent as a null
				// reference.
				__args [0] = new JniArgumentValue ((requestContext == null) ? IntPtr.Zero : ((global::Java.Lang.Object) requestContext).Handle);
				// StartCreateInstance allocates the Java object. SetHandle then attaches it before
				// FinishCreateInstance runs the Java constructor with the same arguments, so calls
				// made during construction can reach this wrapper.
				var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
				// Keeps requestContext reachable until the Java constructor has finished.
				GC.KeepAlive (requestContext);
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.api.authorization']/class[@name='CreateCodePairRequest']/class[@name='Builder']/method[@name='addListener' and count(parameter)=1 and parameter[1][@type='com.amazon.identity.auth.device.api.authorization.CodePairListener']]"
			[Register ("addListener", "(Lcom/amazon/identity/auth/device/api/authorization/CodePairListener;)Lcom/amazon/identity/auth/device/api/authorization/CreateCodePairRequest$Builder;", "")]
			public unsafe global::Com.Amazon.Identity.Auth.Device.Api.Authorization.CreateCodePairRequest.Builder AddListener (global::Com.Amazon.Identity.Auth.Device.Api.Authorization.CodePairListener listener)
			{
				const string __id = "addListener.(Lcom/amazon/identity/auth/device/api/authorization/CodePairListener;)Lcom/amazon/identity/auth/device/api/authorization/CreateCodePairRequest$Builder;";
				var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
				// The builder Java returns is what callers chain on. It is wrapped from the
				// returned local reference, which the wrapper then owns.
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
				var __r = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Api.Authorization.CreateCodePairRequest.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				GC.KeepAlive (listener);
				return __r;
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.api.authorization']/class[@name='CreateCodePairRequest']/class[@name='Builder']/method[@name='addScope' and count(parameter)=1 and parameter[1][@type='com.amazon.identity.auth.device.api.authorization.Scope']]"
			[Register ("addScope", "(Lcom/amazon/identity/auth/device/api/authorization/Scope;)Lcom/amazon/identity/auth/device/api/authorization/CreateCodePairRequest$Builder;", "")]
			public unsafe global::Com.Amazon.Identity.Auth.Device.Api.Authorization.CreateCodePairRequest.Builder AddScope (global::Com.Amazon.Identity.Auth.Device.Api.Authorization.IScope scope)
			{
				const string __id = "addScope.(Lcom/amazon/identity/auth/device/api/authorization/Scope;)Lcom/amazon/identity/auth/device/api/authorization/CreateCodePairRequest$Builder;";
				var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((scope == null) ? IntPtr.Zero : ((global::Java.Lang.Object) scope).Handle);
				// Same pattern as AddListener: one argument, null sent as a null reference, and
				// the returned builder is wrapped.
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
				var __r = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Api.Authorization.CreateCodePairRequest.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				GC.KeepAlive (scope);
				return __r;
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.api.authorization']/class[@name='CreateCodePairRequest']/class[@name='Builder']/method[@name='addScopes' and count(parameter)=1 and parameter[1][@type='com.amazon.identity.auth.device.api.authorization.Scope[]']]"
			[Register ("addScopes", "([Lcom/amazon/identity/auth/device/api/authorization/Scope;)Lcom/amazon/identity/auth/device/api/authorization/CreateCodePairRequest$Builder;", "")]
			public unsafe global::Com.Amazon.Identity.Auth.Device.Api.Authorization.CreateCodePairRequest.Builder AddScopes (params global::Com.Amazon.Identity.Auth.Device.Api.Authorization.IScope[] scopes)
			{
				const string __id = "addScopes.([Lcom/amazon/identity/auth/device/api/authorization/Scope;)Lcom/amazon/identity/auth/device/api/authorization/CreateCodePairRequest$Builder;";
				IntPtr native_scopes = global::Android.Runtime.JNIEnv.NewArray (scopes);
				// Declared outside the try so the result is still in scope after the finally block
				// frees the Java array.
				global::Com.Amazon.Identity.Auth.Device.Api.Authorization.CreateCodePairRequest.Builder __r;
				try {
					var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_scopes);
					var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
					__r = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Api.Authorization.CreateCodePairRequest.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					// Only a non-null array has a Java copy to read back and free. This runs
					// whether the call succeeded or threw.
					if (scopes != null) {
						// Copies any changes Java made to the array back into the caller's managed
						// array.
						global::Android.Runtime.JNIEnv.CopyArray (native_scopes, scopes);
						global::Android.Runtime.JNIEnv.DeleteLocalRef (native_scopes);
					}
				}
				// Called after the finally block, so the managed scopes stay reachable through the
				// whole call and the copy-back.
				GC.KeepAlive (scopes);
				return __r;
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.api.authorization']/class[@name='CreateCodePairRequest']/class[@name='Builder']/method[@name='build' and count(parameter)=0]"
			[Register ("build", "()Lcom/amazon/identity/auth/device/api/authorization/CreateCodePairRequest;", "")]
			public unsafe global::Com.Amazon.Identity.Auth.Device.Api.Authorization.CreateCodePairRequest Build ()
			{
				const string __id = "build.()Lcom/amazon/identity/auth/device/api/authorization/CreateCodePairRequest;";
				// Build takes no arguments and returns the finished request, whose new wrapper
				// owns its reference.
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
				return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Api.Authorization.CreateCodePairRequest> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}

		}

	}
}
