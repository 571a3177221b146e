/*
 * Lets managed code drive a Java object of the abstract request class when its concrete Java type
 * has no managed binding of its own. Each property getter and method forwards to the matching Java
 * method through JNI. They look the method up by name and signature in a static member table that
 * all instances share, then wrap the returned local reference as a managed string, list or object.
 */
using Android.Runtime;
using Android.Util;
using Java.Interop;
using Java.Lang;
using System;
using System.Collections.Generic;

namespace Com.Amazon.Identity.Auth.Device.Endpoint
{
    /// <summary>
    /// The attribute ties this type to the Java class, and DoNotGenerateAcw stops a Java wrapper
    /// class being generated for it.
    /// </summary>
    [global::Android.Runtime.Register("com/amazon/identity/auth/device/endpoint/AbstractPandaRequest", DoNotGenerateAcw=true)]
    internal class AbstractPandaRequestInvoker : AbstractPandaRequest {

        /// <summary>
        /// Wraps an existing JNI handle; transfer tells the base class whether to take over, copy
        /// or leave that reference.
        /// </summary>
        public AbstractPandaRequestInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
        {
        }
        
        /// <summary>
        /// One table shared by all instances; it caches method IDs resolved against the Java class,
        /// and every forwarding member below goes through it.
        /// </summary>
        internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/endpoint/AbstractPandaRequest", typeof (AbstractPandaRequestInvoker));

        public override global::Java.Interop.JniPeerMembers JniPeerMembers {
            get {
                return _members; 
            }
        }

        protected override global::System.Type ThresholdType {
            get {
                return _members.ManagedPeerType;
            }
        }

        protected override unsafe string EndPoint {
            [Register ("getEndPoint", "()Ljava/lang/String;", "GetGetEndPointHandler")]
            get {
                const string __id = "getEndPoint.()Ljava/lang/String;";
                
                // The id string is the Java method name joined to its JNI signature; null means no
                // arguments are passed.
                var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
                // TransferLocalRef lets the conversion release the local reference once the Java
                // string is copied into a managed one.
                return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        protected override unsafe global::System.Collections.Generic.IList<global::Android.Util.Pair> ExtraHeaders {
            [Register ("getExtraHeaders", "()Ljava/util/List;", "GetGetExtraHeadersHandler")]
            get {
                const string __id = "getExtraHeaders.()Ljava/util/List;";
                
                var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
                // The Java list is wrapped as an IList of Pair without copying its elements up
                // front.
                return global::Android.Runtime.JavaList<global::Android.Util.Pair>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        protected override unsafe global::System.Collections.Generic.IList<global::Android.Util.Pair> ExtraParameters {
            [Register ("getExtraParameters", "()Ljava/util/List;", "GetGetExtraParametersHandler")]
            get {
                const string __id = "getExtraParameters.()Ljava/util/List;";
                
                var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
                return global::Android.Runtime.JavaList<global::Android.Util.Pair>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        [Register ("generateResponse", "(Lcom/amazon/identity/auth/device/endpoint/HttpResponse;)Lcom/amazon/identity/auth/device/endpoint/Response;", "GetGenerateResponse_Lcom_amazon_identity_auth_device_endpoint_HttpResponse_Handler")]
        protected override unsafe global::Java.Lang.Object GenerateResponse (global::Com.Amazon.Identity.Auth.Device.Endpoint.HttpResponse p0)
        {
            const string __id = "generateResponse.(Lcom/amazon/identity/auth/device/endpoint/HttpResponse;)Lcom/amazon/identity/auth/device/endpoint/Response;";
            JniArgumentValue* __args = stackalloc JniArgumentValue [1];
            // A null argument is passed as a zero handle, so the Java method receives null.
            __args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
            var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
            var __ret = global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            // Keeps p0 reachable until the call ends, since only its raw handle went to Java.
            global::System.GC.KeepAlive (p0);
            return __ret;
        }

        [Register ("logRequest", "()V", "GetLogRequestHandler")]
        protected override unsafe void LogRequest ()
        {
            const string __id = "logRequest.()V";
            // No result comes back, so nothing needs converting or releasing.
            _members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, null);
        }
    }
}
