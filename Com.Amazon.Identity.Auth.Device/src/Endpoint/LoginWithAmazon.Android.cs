/*
 * Wraps the Java class OneTimeCodeResponse so managed code can construct it, read and write its
 * one-time code, and run its JSON parsing step through JNI. Managed-to-Java calls pass their
 * arguments through `_members`, which names each Java method by its name and signature.
 * Java-to-managed calls arrive at the `n_` methods, which find the managed peer for the Java
 * object and call its virtual `OneTimeCode` property or `DoParse`, so managed overrides run. Each
 * `n_` method is reached through a delegate that its `Get...Handler` method creates once and
 * caches in a static field.
 */
using Android.Runtime;
using Com.Amazon.Identity.Auth.Device.Endpoint;
using Java.Interop;
using Org.Json;
using System;
using static Com.Amazon.Identity.Auth.Device.Endpoint.OneTimeCodeResponse;

namespace Com.Amazon.Identity.Auth.Device.Endpoint
{
    /// <summary>
    /// The Register attribute ties this type to the existing Java class, and `DoNotGenerateAcw`
    /// stops a separate Java wrapper class from being produced for it.
    /// </summary>
    [Register("com/amazon/identity/auth/device/endpoint/OneTimeCodeResponse", DoNotGenerateAcw = true)]
    public class OneTimeCodeResponse : AbstractJSONTokenResponse
    {
        /// <summary>
        /// Null until the matching `Get...Handler` method runs for the first time; later calls
        /// reuse the stored delegate.
        /// </summary>
        static Delegate cb_getOneTimeCode;
        static Delegate cb_setOneTimeCode_Ljava_lang_String_;
        static Delegate cb_doParse_Lorg_json_JSONObject_;
        /// <summary>
        /// Hides the base class's `class_ref` so the handle returned is this Java class rather than
        /// the parent's.
        /// </summary>
        internal static new IntPtr class_ref
        {
            get
            {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }
        public override JniPeerMembers JniPeerMembers
        {
            get
            {
                return _members;
            }
        }
        protected override IntPtr ThresholdClass
        {
            get
            {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }
        protected override Type ThresholdType
        {
            get
            {
                return _members.ManagedPeerType;
            }
        }
        /// <summary>
        /// Wraps a Java object that already exists; `transfer` says whether this wrapper takes
        /// ownership of `javaReference`.
        /// </summary>
        protected OneTimeCodeResponse(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
        [Register(".ctor", "(Lcom/amazon/identity/auth/device/endpoint/HttpResponse;)V", "")]
        public unsafe OneTimeCodeResponse(HttpResponse response) : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // A nonzero handle means a Java object is already bound to this peer, so a second Java
            // instance must not be created.
            if (Handle != IntPtr.Zero)
                return;

            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            // A null `response` is passed to Java as a null reference.
            __args[0] = new JniArgumentValue((response == null) ? IntPtr.Zero : ((global::Java.Lang.Object)response).Handle);
            var __r = _members.InstanceMethods.StartCreateInstance("(Lcom/amazon/identity/auth/device/endpoint/HttpResponse;)V", GetType(), __args);
            // The handle is set between the start and finish calls, so this peer is bound to the
            // new Java object before its constructor completes.
            SetHandle(__r.Handle, JniHandleOwnership.TransferLocalRef);
            _members.InstanceMethods.FinishCreateInstance("(Lcom/amazon/identity/auth/device/endpoint/HttpResponse;)V", this, __args);
            // Keeps `response` from being collected while its raw handle is still in use by the
            // calls above.
            GC.KeepAlive(response);
        }

        static Delegate GetGetOneTimeCodeHandler()
        {
            if (cb_getOneTimeCode == null)
                cb_getOneTimeCode = JNINativeWrapper.CreateDelegate((Func<IntPtr, IntPtr, IntPtr>)n_GetOneTimeCode);
            return cb_getOneTimeCode;
        }

        /// <summary>
        /// Borrows the caller's reference without taking ownership and returns a new Java string
        /// built from the managed property.
        /// </summary>
        static IntPtr n_GetOneTimeCode(IntPtr jnienv, IntPtr native__this)
        {
            var __this = global::Java.Lang.Object.GetObject<Com.Amazon.Identity.Auth.Device.Endpoint.OneTimeCodeResponse>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString(__this.OneTimeCode);
        }

        static Delegate GetSetOneTimeCode_Ljava_lang_String_Handler()
        {
            if (cb_setOneTimeCode_Ljava_lang_String_ == null)
                cb_setOneTimeCode_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr>)n_SetOneTimeCode_Ljava_lang_String_);
            return cb_setOneTimeCode_Ljava_lang_String_;
        }

        static void n_SetOneTimeCode_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_oneTimeCode)
        {
            var __this = global::Java.Lang.Object.GetObject<Com.Amazon.Identity.Auth.Device.Endpoint.OneTimeCodeResponse>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // The Java string is copied into a managed string and the caller keeps ownership of
            // its reference.
            string oneTimeCode = JNIEnv.GetString(native_oneTimeCode, JniHandleOwnership.DoNotTransfer);
            __this.OneTimeCode = oneTimeCode;
        }

        public virtual unsafe string OneTimeCode
        {
            [Register("getOneTimeCode", "()Ljava/lang/String;", "GetGetOneTimeCodeHandler")]
            get
            {
                // The local reference to the Java result is taken over and released while it is
                // converted, and a null Java string comes back as null.
                return JNIEnv.GetString(_members.InstanceMethods.InvokeVirtualObjectMethod("getOneTimeCode.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
            }

            [Register("setOneTimeCode", "(Ljava/lang/String;)V", "GetSetOneTimeCode_Ljava_lang_String_Handler")]
            set
            {
                // The local reference created here is released in `finally`, so it does not leak
                // even when the Java call throws.
                IntPtr native_value = JNIEnv.NewString(value);
                try
                {
                    JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                    __args[0] = new JniArgumentValue(native_value);
                    _members.InstanceMethods.InvokeVirtualVoidMethod("setOneTimeCode.(Ljava/lang/String;)V", this, __args);
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        static Delegate GetDoParse_Lorg_json_JSONObject_Handler()
        {
            if (cb_doParse_Lorg_json_JSONObject_ == null)
                cb_doParse_Lorg_json_JSONObject_ = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr>)n_DoParse_Lorg_json_JSONObject_);
            return cb_doParse_Lorg_json_JSONObject_;
        }

        /// <summary>
        /// Java calls `doParse` through this method, which forwards it to the managed `DoParse`,
        /// including any managed override.
        /// </summary>
        static void n_DoParse_Lorg_json_JSONObject_(IntPtr jnienv, IntPtr native__this, IntPtr native_jResponse)
        {
            var __this = global::Java.Lang.Object.GetObject<Com.Amazon.Identity.Auth.Device.Endpoint.OneTimeCodeResponse>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var jResponse = global::Java.Lang.Object.GetObject<global::Org.Json.JSONObject>(native_jResponse, JniHandleOwnership.DoNotTransfer);
            __this.DoParse(jResponse);
        }

        [Register("doParse", "(Lorg/json/JSONObject;)V", "GetDoParse_Lorg_json_JSONObject_Handler")]
        protected override unsafe void DoParse(global::Org.Json.JSONObject jResponse)
        {
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            // A null `jResponse` is passed to Java as a null reference.
            __args[0] = new JniArgumentValue((jResponse == null) ? IntPtr.Zero : ((global::Java.Lang.Object)jResponse).Handle);
            _members.InstanceMethods.InvokeVirtualVoidMethod("doParse.(Lorg/json/JSONObject;)V", this, __args);
            GC.KeepAlive(jResponse);
        }

        /// <summary>
        /// Binds the Java class name to this type; every invocation and the constructor above look
        /// up methods through it.
        /// </summary>
        internal static new readonly JniPeerMembers _members = new XAPeerMembers("com/amazon/identity/auth/device/endpoint/OneTimeCodeResponse", typeof(OneTimeCodeResponse));
    }
}
