/*
 * Exposes a Java authorization request, its nested builder and its grant-type enum to managed code
 * through JNI. Each property and method converts its arguments to JNI values and calls the Java
 * member named by a "name.signature" key through the type's static _members table. Any returned
 * reference is wrapped in a managed peer. Strings, lists and arrays become local references that
 * finally blocks release, and managed arguments whose handles are passed are kept alive until the
 * call returns. A request is usually made by constructing a Builder with a request context,
 * chaining its setters, calling Build and converting the result to AuthorizeRequest.
 */
using Android.Runtime;
using Android.OS;
using Java.Interop;
using Java.Lang;
using System;
using System.Collections.Generic;
using System.Text;

namespace Com.Amazon.Identity.Auth.Device.Api.Authorization
{
    /// <summary>
    /// Binds this managed class to the named Java class; DoNotGenerateAcw means no Java callable
    /// wrapper is produced for it, so the Java class itself must exist at run time.
    /// </summary>
    [Register ("com/amazon/identity/auth/device/api/authorization/AuthorizeRequest", DoNotGenerateAcw = true)]
    public sealed class AuthorizeRequest : Com.Amazon.Identity.Auth.Device.Interactive.InteractiveRequest
    {
        /// <summary>
        /// Per-type table that resolves Java method and field IDs for this class; every member
        /// below passes its key through it, so each key must match the Java member's name and JNI
        /// signature exactly.
        /// </summary>
        internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/api/authorization/AuthorizeRequest", typeof (AuthorizeRequest));

        /// <summary>
        /// Hides the inherited class_ref with this class's own Java class handle, so lookups made
        /// through it target AuthorizeRequest rather than its parent.
        /// </summary>
        internal static new IntPtr class_ref {
            get {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        /// <summary>
        /// Hands the runtime this class's table instead of the base one, so inherited code that
        /// invokes through JniPeerMembers resolves against this Java class.
        /// </summary>
        public override JniPeerMembers JniPeerMembers {
            get { return _members; }
        }

        /// <summary>
        /// Together with ThresholdType, reports this binding's Java class and managed type to the
        /// base wrapper.
        /// </summary>
        protected override IntPtr ThresholdClass {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        protected override global::System.Type ThresholdType {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Wraps an existing Java reference; transfer says whether the wrapper takes over the
        /// reference and later releases it, or leaves it with the caller.
        /// </summary>
        internal AuthorizeRequest (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        /// <summary>
        /// The getter copies the returned Java string into a managed string and passes the local
        /// reference on to be released.
        /// </summary>
        public unsafe string CodeChallenge {
            [Register ("getCodeChallenge", "()Ljava/lang/String;", "")]
            get {
                return JNIEnv.GetString (_members.InstanceMethods.InvokeAbstractObjectMethod ("getCodeChallenge.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
            }

            [Register ("setCodeChallenge", "(Ljava/lang/String;)V", "")]
            set {
                // NewString makes a local reference that the finally block deletes even if the
                // Java setter throws, so repeated sets do not pile up references.
                IntPtr native_value = JNIEnv.NewString (value);
                try {
                    // The one-slot argument buffer lives on the stack and only has to last for the
                    // duration of the call.
                    JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                    __args [0] = new JniArgumentValue (native_value);
                    _members.InstanceMethods.InvokeAbstractVoidMethod ("setCodeChallenge.(Ljava/lang/String;)V", this, __args);
                } finally {
                    JNIEnv.DeleteLocalRef (native_value);
                }
            }
        }

        /// <summary>
        /// Follows the same pattern as CodeChallenge, with its own getter and setter keys.
        /// </summary>
        public unsafe string CodeChallengeMethod {
            [Register ("getCodeChallengeMethod", "()Ljava/lang/String;", "")]
            get {
                return JNIEnv.GetString (_members.InstanceMethods.InvokeAbstractObjectMethod ("getCodeChallengeMethod.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
            }

            [Register ("setCodeChallengeMethod", "(Ljava/lang/String;)V", "")]
            set {
                IntPtr native_value = JNIEnv.NewString (value);
                try {
                    JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                    __args [0] = new JniArgumentValue (native_value);
                    _members.InstanceMethods.InvokeAbstractVoidMethod ("setCodeChallengeMethod.(Ljava/lang/String;)V", this, __args);
                } finally {
                    JNIEnv.DeleteLocalRef (native_value);
                }
            }
        }

        /// <summary>
        /// Called nonvirtually, so the Java implementation of getListenerClass on this class runs
        /// even if a Java subclass overrides it; the returned class reference is wrapped as a
        /// Java.Lang.Class.
        /// </summary>
        public override unsafe Java.Lang.Class ListenerClass {
            [Register ("getListenerClass", "()Ljava/lang/Class;", "")]
            get {
                return Java.Lang.Object.GetObject<Java.Lang.Class> (_members.InstanceMethods.InvokeNonvirtualObjectMethod ("getListenerClass.()Ljava/lang/Class;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// Also nonvirtual; the result is a managed Bundle peer over whatever object the Java
        /// getter returns.
        /// </summary>
        public override unsafe Bundle RequestExtras {
            [Register ("getRequestExtras", "()Landroid/os/Bundle;", "")]
            get {
                return Java.Lang.Object.GetObject<Bundle> (_members.InstanceMethods.InvokeNonvirtualObjectMethod ("getRequestExtras.()Landroid/os/Bundle;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// Nonvirtual call whose Java string result is copied into a managed string.
        /// </summary>
        public override unsafe string RequestType {
            [Register ("getRequestType", "()Ljava/lang/String;", "")]
            get {
                return JNIEnv.GetString (_members.InstanceMethods.InvokeNonvirtualObjectMethod ("getRequestType.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// The getter wraps the returned Java list as a JavaList, so reading its elements goes
        /// through JNI; the setter builds a Java list from the managed one.
        /// </summary>
        public unsafe System.Collections.Generic.IList<IScope> Scopes {
            [Register ("getScopes", "()Ljava/util/List;", "")]
            get {
                return JavaList<IScope>.FromJniHandle (_members.InstanceMethods.InvokeAbstractObjectMethod ("getScopes.()Ljava/util/List;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
            }

            [Register ("setScopes", "(Ljava/util/List;)V", "")]
            set {
                // ToLocalJniHandle yields a local reference to a Java list built from value; the
                // finally block deletes it after setScopes returns or throws.
                IntPtr native_value = JavaList<IScope>.ToLocalJniHandle (value);
                try {
                    JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                    __args [0] = new JniArgumentValue (native_value);
                    _members.InstanceMethods.InvokeAbstractVoidMethod ("setScopes.(Ljava/util/List;)V", this, __args);
                } finally {
                    JNIEnv.DeleteLocalRef (native_value);
                    // Keeps value reachable until after the Java call, so the managed list and the
                    // peers it holds are not collected while their handles are in use.
                    GC.KeepAlive (value);
                }
            }
        }

        [Register ("addScope", "(Lcom/amazon/identity/auth/device/api/authorization/Scope;)V", "")]
        public unsafe void AddScope (IScope scope)
        {
            JniArgumentValue* __args = stackalloc JniArgumentValue [1];
            // The scope is cast to Java.Lang.Object to reach its handle, so an IScope
            // implementation that is not a Java.Lang.Object throws InvalidCastException here; a
            // null scope goes to Java as a null reference.
            __args [0] = new JniArgumentValue (((object) scope) == null ? IntPtr.Zero : ((Java.Lang.Object) scope).Handle);
            _members.InstanceMethods.InvokeAbstractVoidMethod ("addScope.(Lcom/amazon/identity/auth/device/api/authorization/Scope;)V", this, __args);
            // Keeps the scope's peer alive until Java has used its handle.
            GC.KeepAlive (scope);
        }

        [Register ("addScopes", "([Lcom/amazon/identity/auth/device/api/authorization/Scope;)V", "")]
        public unsafe void AddScopes (params IScope[] scopesToAdd)
        {
            // Copies the managed array into a new Java array; because of params, calling
            // AddScopes() with no arguments passes an empty array.
            IntPtr native_scopesToAdd = JNIEnv.NewArray (scopesToAdd);
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (native_scopesToAdd);
                _members.InstanceMethods.InvokeAbstractVoidMethod ("addScopes.([Lcom/amazon/identity/auth/device/api/authorization/Scope;)V", this, __args);
            } finally {
                // With a null array the copy back, the release and the keep-alive are all skipped;
                // otherwise CopyArray writes any elements the Java method replaced back into
                // scopesToAdd before the Java array is freed.
                if (scopesToAdd != null) {
                    JNIEnv.CopyArray (native_scopesToAdd, scopesToAdd);
                    JNIEnv.DeleteLocalRef (native_scopesToAdd);
                    GC.KeepAlive (scopesToAdd);
                }
            }
        }

        [Register ("getGrantType", "()Lcom/amazon/identity/auth/device/api/authorization/AuthorizeRequest$GrantType;", "")]
        public unsafe AuthorizeRequest.GrantType GetGrantType ()
        {
            // Returns a GrantType peer for the enum constant held by the Java request.
            return Java.Lang.Object.GetObject<AuthorizeRequest.GrantType> (_members.InstanceMethods.InvokeAbstractObjectMethod ("getGrantType.()Lcom/amazon/identity/auth/device/api/authorization/AuthorizeRequest$GrantType;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
        }

        [Register ("setGrantType", "(Lcom/amazon/identity/auth/device/api/authorization/AuthorizeRequest$GrantType;)V", "")]
        public unsafe void SetGrantType (AuthorizeRequest.GrantType grantType)
        {
            JniArgumentValue* __args = stackalloc JniArgumentValue [1];
            // A null grantType is sent to Java as a null reference.
            __args [0] = new JniArgumentValue (((object) grantType) == null ? IntPtr.Zero : ((Java.Lang.Object) grantType).Handle);
            _members.InstanceMethods.InvokeAbstractVoidMethod ("setGrantType.(Lcom/amazon/identity/auth/device/api/authorization/AuthorizeRequest$GrantType;)V", this, __args);
            // Keeps the enum peer alive until its handle has been used by the call.
            GC.KeepAlive (grantType);
        }

        [Register ("setProofKeyParameters", "(Ljava/lang/String;Ljava/lang/String;)V", "")]
        public unsafe void SetProofKeyParameters (string codeChallenge, string codeChallengeMethod)
        {
            // Argument order follows the Java signature: challenge first, method second. Both
            // local references are deleted in the finally block, whether or not
            // setProofKeyParameters throws.
            IntPtr native_codeChallenge = JNIEnv.NewString (codeChallenge);
            IntPtr native_codeChallengeMethod = JNIEnv.NewString (codeChallengeMethod);
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [2];
                __args [0] = new JniArgumentValue (native_codeChallenge);
                __args [1] = new JniArgumentValue (native_codeChallengeMethod);
                _members.InstanceMethods.InvokeAbstractVoidMethod ("setProofKeyParameters.(Ljava/lang/String;Ljava/lang/String;)V", this, __args);
            } finally {
                JNIEnv.DeleteLocalRef (native_codeChallenge);
                JNIEnv.DeleteLocalRef (native_codeChallengeMethod);
            }
        }

        [Register ("setShouldReturnUserData", "(Z)V", "")]
        public unsafe void SetShouldReturnUserData (bool shouldReturnUserData)
        {
            JniArgumentValue* __args = stackalloc JniArgumentValue [1];
            // Booleans travel by value in the argument slot, so nothing has to be released
            // afterwards.
            __args [0] = new JniArgumentValue (shouldReturnUserData);
            _members.InstanceMethods.InvokeAbstractVoidMethod ("setShouldReturnUserData.(Z)V", this, __args);
        }

        [Register ("shouldReturnUserData", "()Z", "")]
        public unsafe bool ShouldReturnUserData ()
        {
            // The JNI boolean result is returned directly, with no wrapping.
            bool __result = _members.InstanceMethods.InvokeAbstractBooleanMethod ("shouldReturnUserData.()Z", this, null);
            return __result;
        }

        [Register ("shouldShowProgress", "()Z", "")]
        public unsafe bool ShouldShowProgress ()
        {
            // Same direct boolean read as ShouldReturnUserData, under its own key.
            bool __result = _members.InstanceMethods.InvokeAbstractBooleanMethod ("shouldShowProgress.()Z", this, null);
            return __result;
        }

        [Register ("showProgress", "(Z)V", "")]
        public unsafe void ShowProgress (bool showProgress)
        {
            JniArgumentValue* __args = stackalloc JniArgumentValue [1];
            // The flag is passed by value, as in SetShouldReturnUserData.
            __args [0] = new JniArgumentValue (showProgress);
            _members.InstanceMethods.InvokeAbstractVoidMethod ("showProgress.(Z)V", this, __args);
        }

        /// <summary>
        /// Managed peer for the nested Java Builder; its setters return a Builder so calls can be
        /// chained before Build.
        /// </summary>
        [Register ("com/amazon/identity/auth/device/api/authorization/AuthorizeRequest$Builder", DoNotGenerateAcw = true)]
        public sealed class Builder : Com.Amazon.Identity.Auth.Device.Interactive.InteractiveRequest.Builder
        {
            /// <summary>
            /// Separate table keyed to the Builder's Java class; inside this nested class it
            /// shadows the outer _members.
            /// </summary>
            internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/api/authorization/AuthorizeRequest$Builder", typeof (Builder));

            /// <summary>
            /// Hides the base builder's class_ref with the Builder's own Java class handle.
            /// </summary>
            internal static new IntPtr class_ref {
                get {
                    return _members.JniPeerType.PeerReference.Handle;
                }
            }

            public override JniPeerMembers JniPeerMembers {
                get { return _members; }
            }

            protected override IntPtr ThresholdClass {
                get { return _members.JniPeerType.PeerReference.Handle; }
            }

            protected override global::System.Type ThresholdType {
                get { return _members.ManagedPeerType; }
            }

            /// <summary>
            /// Used when a Builder reference comes back from Java, as the chained setters below do.
            /// </summary>
            internal Builder (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
            {
            }

            [Register (".ctor", "(Lcom/amazon/identity/auth/device/api/workflow/RequestContext;)V", "")]
            public unsafe Builder (Com.Amazon.Identity.Auth.Device.Api.Workflow.RequestContext context) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
            {
                // The base constructor has already run with no handle; if a Java instance is
                // attached anyway, this wrapper is complete and no second Java object is made.
                if (Handle != IntPtr.Zero)
                    return;

                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                // A null context is sent to the Java constructor as a null reference.
                __args [0] = new JniArgumentValue (((object) context) == null ? IntPtr.Zero : context.Handle);
                // StartCreateInstance allocates the Java object for the runtime type from
                // GetType(); SetHandle must run before FinishCreateInstance, which runs the Java
                // constructor on the instance behind this wrapper.
                var __r = _members.InstanceMethods.StartCreateInstance ("(Lcom/amazon/identity/auth/device/api/workflow/RequestContext;)V", GetType (), __args);
                SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance ("(Lcom/amazon/identity/auth/device/api/workflow/RequestContext;)V", this, __args);
                // Keeps the context peer alive until the Java constructor has used its handle.
                GC.KeepAlive (context);
            }

            [Register ("addScope", "(Lcom/amazon/identity/auth/device/api/authorization/Scope;)Lcom/amazon/identity/auth/device/api/authorization/AuthorizeRequest$Builder;", "")]
            public unsafe AuthorizeRequest.Builder AddScope (IScope scope)
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (((object) scope) == null ? IntPtr.Zero : ((Java.Lang.Object) scope).Handle);
                // The Builder reference that Java returns is wrapped as a managed Builder, so the
                // next chained call acts on that object.
                AuthorizeRequest.Builder __result = Java.Lang.Object.GetObject<AuthorizeRequest.Builder> (_members.InstanceMethods.InvokeAbstractObjectMethod ("addScope.(Lcom/amazon/identity/auth/device/api/authorization/Scope;)Lcom/amazon/identity/auth/device/api/authorization/AuthorizeRequest$Builder;", this, __args).Handle, JniHandleOwnership.TransferLocalRef);
                GC.KeepAlive (scope);
                return __result;
            }

            [Register ("addScopes", "([Lcom/amazon/identity/auth/device/api/authorization/Scope;)Lcom/amazon/identity/auth/device/api/authorization/AuthorizeRequest$Builder;", "")]
            public unsafe AuthorizeRequest.Builder AddScopes (params IScope[] scopes)
            {
                // Same array round trip as AuthorizeRequest.AddScopes, except the result is
                // captured inside try and KeepAlive runs after the finally block, even for a null
                // array.
                IntPtr native_scopes = JNIEnv.NewArray (scopes);
                AuthorizeRequest.Builder __result;
                try {
                    JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                    __args [0] = new JniArgumentValue (native_scopes);
                    __result = Java.Lang.Object.GetObject<AuthorizeRequest.Builder> (_members.InstanceMethods.InvokeAbstractObjectMethod ("addScopes.([Lcom/amazon/identity/auth/device/api/authorization/Scope;)Lcom/amazon/identity/auth/device/api/authorization/AuthorizeRequest$Builder;", this, __args).Handle, JniHandleOwnership.TransferLocalRef);
                } finally {
                    // The copy back and the release run only when the caller passed an array.
                    if (scopes != null) {
                        JNIEnv.CopyArray (native_scopes, scopes);
                        JNIEnv.DeleteLocalRef (native_scopes);
                    }
                }
                GC.KeepAlive (scopes);
                return __result;
            }

            [Register ("build", "()Lcom/amazon/identity/auth/device/api/authorization/AuthorizeRequest;", "")]
            public override unsafe Java.Lang.Object Build ()
            {
                // Declared as Java.Lang.Object to match the overridden base member, though the
                // Java method returns an AuthorizeRequest; callers convert it, for example with
                // JavaCast<AuthorizeRequest>().
                return Java.Lang.Object.GetObject<Java.Lang.Object> (_members.InstanceMethods.InvokeAbstractObjectMethod ("build.()Lcom/amazon/identity/auth/device/api/authorization/AuthorizeRequest;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
            }

            [Register ("forGrantType", "(Lcom/amazon/identity/auth/device/api/authorization/AuthorizeRequest$GrantType;)Lcom/amazon/identity/auth/device/api/authorization/AuthorizeRequest$Builder;", "")]
            public unsafe AuthorizeRequest.Builder ForGrantType (AuthorizeRequest.GrantType grantType)
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                // A null grantType goes to Java as a null reference, and the returned Builder is
                // wrapped as in AddScope.
                __args [0] = new JniArgumentValue (((object) grantType) == null ? IntPtr.Zero : ((Java.Lang.Object) grantType).Handle);
                AuthorizeRequest.Builder __result = Java.Lang.Object.GetObject<AuthorizeRequest.Builder> (_members.InstanceMethods.InvokeAbstractObjectMethod ("forGrantType.(Lcom/amazon/identity/auth/device/api/authorization/AuthorizeRequest$GrantType;)Lcom/amazon/identity/auth/device/api/authorization/AuthorizeRequest$Builder;", this, __args).Handle, JniHandleOwnership.TransferLocalRef);
                GC.KeepAlive (grantType);
                return __result;
            }

            [Register ("shouldReturnUserData", "(Z)Lcom/amazon/identity/auth/device/api/authorization/AuthorizeRequest$Builder;", "")]
            public unsafe AuthorizeRequest.Builder ShouldReturnUserData (bool shouldReturnUserData)
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                // The flag is passed by value, so the only reference to handle is the returned
                // Builder.
                __args [0] = new JniArgumentValue (shouldReturnUserData);
                return Java.Lang.Object.GetObject<AuthorizeRequest.Builder> (_members.InstanceMethods.InvokeAbstractObjectMethod ("shouldReturnUserData.(Z)Lcom/amazon/identity/auth/device/api/authorization/AuthorizeRequest$Builder;", this, __args).Handle, JniHandleOwnership.TransferLocalRef);
            }

            [Register ("showProgress", "(Z)Lcom/amazon/identity/auth/device/api/authorization/AuthorizeRequest$Builder;", "")]
            public unsafe AuthorizeRequest.Builder ShowProgress (bool showProgress)
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                // Same chaining pattern as ShouldReturnUserData, under the showProgress key.
                __args [0] = new JniArgumentValue (showProgress);
                return Java.Lang.Object.GetObject<AuthorizeRequest.Builder> (_members.InstanceMethods.InvokeAbstractObjectMethod ("showProgress.(Z)Lcom/amazon/identity/auth/device/api/authorization/AuthorizeRequest$Builder;", this, __args).Handle, JniHandleOwnership.TransferLocalRef);
            }

            [Register ("withProofKeyParameters", "(Ljava/lang/String;Ljava/lang/String;)Lcom/amazon/identity/auth/device/api/authorization/AuthorizeRequest$Builder;", "")]
            public unsafe AuthorizeRequest.Builder WithProofKeyParameters (string codeChallenge, string codeChallengeMethod)
            {
                // Both strings become local references before the call.
                IntPtr native_codeChallenge = JNIEnv.NewString (codeChallenge);
                IntPtr native_codeChallengeMethod = JNIEnv.NewString (codeChallengeMethod);
                try {
                    JniArgumentValue* __args = stackalloc JniArgumentValue [2];
                    __args [0] = new JniArgumentValue (native_codeChallenge);
                    __args [1] = new JniArgumentValue (native_codeChallengeMethod);
                    return Java.Lang.Object.GetObject<AuthorizeRequest.Builder> (_members.InstanceMethods.InvokeAbstractObjectMethod ("withProofKeyParameters.(Ljava/lang/String;Ljava/lang/String;)Lcom/amazon/identity/auth/device/api/authorization/AuthorizeRequest$Builder;", this, __args).Handle, JniHandleOwnership.TransferLocalRef);
                } finally {
                    // The return expression is evaluated before this block runs, so the Builder is
                    // already wrapped when the two string references are deleted.
                    JNIEnv.DeleteLocalRef (native_codeChallenge);
                    JNIEnv.DeleteLocalRef (native_codeChallengeMethod);
                }
            }
        }

        /// <summary>
        /// Wrapper for the nested Java enum; its constants are read from Java static fields rather
        /// than stored in managed fields.
        /// </summary>
        [Register ("com/amazon/identity/auth/device/api/authorization/AuthorizeRequest$GrantType", DoNotGenerateAcw = true)]
        public sealed class GrantType : Java.Lang.Enum
        {
            internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/api/authorization/AuthorizeRequest$GrantType", typeof (GrantType));

            [Register ("ACCESS_TOKEN")]
            public static AuthorizeRequest.GrantType AccessToken {
                get {
                    // Each access reads the Java static field again and wraps the reference it
                    // returns.
                    return Java.Lang.Object.GetObject<AuthorizeRequest.GrantType> (_members.StaticFields.GetObjectValue ("ACCESS_TOKEN.Lcom/amazon/identity/auth/device/api/authorization/AuthorizeRequest$GrantType;").Handle, JniHandleOwnership.TransferLocalRef);
                }
            }

            [Register ("AUTHORIZATION_CODE")]
            public static AuthorizeRequest.GrantType AuthorizationCode {
                get {
                    // Read the same way as AccessToken, from its own static field.
                    return Java.Lang.Object.GetObject<AuthorizeRequest.GrantType> (_members.StaticFields.GetObjectValue ("AUTHORIZATION_CODE.Lcom/amazon/identity/auth/device/api/authorization/AuthorizeRequest$GrantType;").Handle, JniHandleOwnership.TransferLocalRef);
                }
            }

            /// <summary>
            /// Hides the inherited class_ref with the enum's own Java class handle.
            /// </summary>
            internal static new IntPtr class_ref {
                get {
                    return _members.JniPeerType.PeerReference.Handle;
                }
            }

            public override JniPeerMembers JniPeerMembers {
                get { return _members; }
            }

            protected override IntPtr ThresholdClass {
                get { return _members.JniPeerType.PeerReference.Handle; }
            }

            protected override global::System.Type ThresholdType {
                get { return _members.ManagedPeerType; }
            }

            /// <summary>
            /// Used when an enum constant comes back from Java, for example from GetGrantType or
            /// Values.
            /// </summary>
            internal GrantType (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
            {
            }

            [Register ("valueOf", "(Ljava/lang/String;)Lcom/amazon/identity/auth/device/api/authorization/AuthorizeRequest$GrantType;", "")]
            public static unsafe AuthorizeRequest.GrantType ValueOf (string name)
            {
                IntPtr native_name = JNIEnv.NewString (name);
                try {
                    JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                    __args [0] = new JniArgumentValue (native_name);
                    // Static call, so no instance is passed; Java's Enum.valueOf needs an exact,
                    // case-sensitive constant name and throws for a name that matches none.
                    return Java.Lang.Object.GetObject<AuthorizeRequest.GrantType> (_members.StaticMethods.InvokeObjectMethod ("valueOf.(Ljava/lang/String;)Lcom/amazon/identity/auth/device/api/authorization/AuthorizeRequest$GrantType;", __args).Handle, JniHandleOwnership.TransferLocalRef);
                } finally {
                    // Released in finally so the name's local reference is freed even when valueOf
                    // throws.
                    JNIEnv.DeleteLocalRef (native_name);
                }
            }

            [Register ("values", "()[Lcom/amazon/identity/auth/device/api/authorization/AuthorizeRequest$GrantType;", "")]
            public static unsafe AuthorizeRequest.GrantType[] Values ()
            {
                // GetArray copies the returned Java array into a new managed array of GrantType,
                // in Java declaration order; the cast is needed because GetArray returns
                // System.Array.
                return (AuthorizeRequest.GrantType[]) JNIEnv.GetArray (_members.StaticMethods.InvokeObjectMethod ("values.()[Lcom/amazon/identity/auth/device/api/authorization/AuthorizeRequest$GrantType;", null).Handle, JniHandleOwnership.TransferLocalRef, typeof (AuthorizeRequest.GrantType));
            }
        }
    }
}
