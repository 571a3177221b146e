/*
 * Lets managed code call the abstract members of a Java AbstractJsonPandaRequest object whose
 * concrete class has no managed counterpart. Each Java-facing override looks up its Java method in
 * the shared _members table by name and JNI signature, then calls it on the underlying Java
 * instance. Any returned local reference is converted into a managed string, list or
 * Java.Lang.Object. The only constructor adopts an existing JNI handle, so an instance always
 * wraps a Java object that already exists.
 */
using System;
using Android.Runtime;
using Java.Interop;
using System.Collections.Generic;

namespace Com.Amazon.Identity.Auth.Device.Endpoint {


	// Metadata.xml XPath class reference: path="/api/package[@name='com.amazon.identity.auth.device.endpoint']/class[@name='AbstractJsonPandaRequest']"
	[global::Android.Runtime.RegisterAttribute ("com/amazon/identity/auth/device/endpoint/AbstractJsonPandaRequest", DoNotGenerateAcw=true)]
	internal class AbstractJsonPandaRequestInvoker : global::Com.Amazon.Identity.Auth.Device.Endpoint.AbstractJsonPandaRequest {

		/// <summary>
		/// One member table is shared by all instances of this class, and the Java methods are
		/// looked up through it. The JNI class name must match the Java class, or those lookups
		/// fail.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/endpoint/AbstractJsonPandaRequest", typeof (AbstractJsonPandaRequestInvoker));

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override global::System.Type ThresholdType {
			// Reports the managed type recorded in the shared member table.
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// handle is an existing JNI reference, and transfer tells the base class whether to take
		/// over that reference, copy it or leave it alone.
		/// </summary>
		public AbstractJsonPandaRequestInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
		{
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.endpoint']/class[@name='AbstractJsonPandaRequest']/method[@name='getEndPoint' and count(parameter)=0]"
		protected unsafe override string EndPoint {
			[global::Android.Runtime.Register ("getEndPoint", "()Ljava/lang/String;", "GetGetEndPointHandler")]
			get {
				// TransferLocalRef lets the conversion take ownership of the local reference that
				// Java returns and release it.
				return JNIEnv.GetString (_members.InstanceMethods.InvokeAbstractObjectMethod ("getEndPoint.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.endpoint']/class[@name='AbstractJsonPandaRequest']/method[@name='getExtraParameters' and count(parameter)=0]"
		protected unsafe override global::System.Collections.Generic.IList<global::Android.Util.Pair> ExtraParameters {
			[global::Android.Runtime.Register ("getExtraParameters", "()Ljava/util/List;", "GetGetExtraParametersHandler")]
			get {
				// Converts the returned java.util.List into a JavaList of Pair and takes ownership
				// of the local reference.
				return global::Android.Runtime.JavaList<global::Android.Util.Pair>.FromJniHandle (_members.InstanceMethods.InvokeAbstractObjectMethod ("getExtraParameters.()Ljava/util/List;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.endpoint']/class[@name='AbstractJsonPandaRequest']/method[@name='generateResponse' and count(parameter)=1 and parameter[1][@type='com.amazon.identity.auth.device.endpoint.HttpResponse']]"
		[global::Android.Runtime.Register ("generateResponse", "(Lcom/amazon/identity/auth/device/endpoint/HttpResponse;)Lcom/amazon/identity/auth/device/endpoint/Response;", "GetGenerateResponse_Lcom_amazon_identity_auth_device_endpoint_HttpResponse_Handler")]
		protected unsafe override global::Java.Lang.Object GenerateResponse (global::Com.Amazon.Identity.Auth.Device.Endpoint.HttpResponse p0)
		{
			const string __id = "generateResponse.(Lcom/amazon/identity/auth/device/endpoint/HttpResponse;)Lcom/amazon/identity/auth/device/endpoint/Response;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A null argument reaches Java as a null reference, IntPtr.Zero.
			__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
			// The result is typed as a plain Java.Lang.Object, so a caller that needs the Response
			// type must cast it.
			var __rsval = global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			// Keeps p0's wrapper reachable until the Java call has returned, so its handle stays
			// valid for the whole call.
			global::System.GC.KeepAlive (p0);
			return __rsval;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.endpoint']/class[@name='AbstractJsonPandaRequest']/method[@name='logRequest' and count(parameter)=0]"
		[global::Android.Runtime.Register ("logRequest", "()V", "GetLogRequestHandler")]
		protected unsafe override void LogRequest ()
		{
			const string __id = "logRequest.()V";
			// Dispatches to the Java object's own logRequest with no arguments and no return value
			// to convert.
			_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, null);
		}

	}
}
