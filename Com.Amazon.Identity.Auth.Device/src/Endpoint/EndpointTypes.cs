/*
 * Binds the Java types used for HTTP requests and responses: the HttpResponse and TokenVendor
 * wrappers, the abstract AbstractPandaRequest and its JSON subclass, and the abstract
 * AbstractJSONTokenResponse. AbstractPandaRequest leaves five things to subclasses: the endpoint,
 * extra headers, extra parameters, response generation and request logging.
 * AbstractJsonPandaRequest supplies only ExtraHeaders, by calling the Java implementation and
 * wrapping the list it returns. AbstractJSONTokenResponse leaves parsing of a JSONObject to
 * DoParse.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace Com.Amazon.Identity.Auth.Device.Endpoint {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.amazon.identity.auth.device.endpoint']/class[@name='HttpResponse']"
	[global::Android.Runtime.Register ("com/amazon/identity/auth/device/endpoint/HttpResponse", DoNotGenerateAcw=true)]
	public partial class HttpResponse : global::Java.Lang.Object {
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/endpoint/HttpResponse", typeof (HttpResponse));

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		protected HttpResponse (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.amazon.identity.auth.device.endpoint']/class[@name='TokenVendor']"
	[global::Android.Runtime.Register ("com/amazon/identity/auth/device/endpoint/TokenVendor", DoNotGenerateAcw=true)]
	public partial class TokenVendor : global::Java.Lang.Object {
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/endpoint/TokenVendor", typeof (TokenVendor));

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		protected TokenVendor (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.amazon.identity.auth.device.endpoint']/class[@name='AbstractPandaRequest']"
	[global::Android.Runtime.Register ("com/amazon/identity/auth/device/endpoint/AbstractPandaRequest", DoNotGenerateAcw=true)]
	public abstract partial class AbstractPandaRequest : global::Java.Lang.Object {
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/endpoint/AbstractPandaRequest", typeof (AbstractPandaRequest));

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		protected AbstractPandaRequest (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Protected and abstract, so Java calls getEndPoint on a managed subclass through the
		/// named handler.
		/// </summary>
		protected abstract string EndPoint {
			[Register ("getEndPoint", "()Ljava/lang/String;", "GetGetEndPointHandler")] get;
		}

		/// <summary>
		/// Each entry is an Android.Util.Pair. The Java getter returns java.util.List, which is
		/// presented here as IList.
		/// </summary>
		protected abstract global::System.Collections.Generic.IList<global::Android.Util.Pair> ExtraHeaders {
			[Register ("getExtraHeaders", "()Ljava/util/List;", "GetGetExtraHeadersHandler")] get;
		}

		protected abstract global::System.Collections.Generic.IList<global::Android.Util.Pair> ExtraParameters {
			[Register ("getExtraParameters", "()Ljava/util/List;", "GetGetExtraParametersHandler")] get;
		}

		/// <summary>
		/// The JNI signature returns the Java endpoint Response type, but the managed declaration
		/// exposes it as Java.Lang.Object, so callers cast the result.
		/// </summary>
		[Register ("generateResponse", "(Lcom/amazon/identity/auth/device/endpoint/HttpResponse;)Lcom/amazon/identity/auth/device/endpoint/Response;", "GetGenerateResponse_Lcom_amazon_identity_auth_device_endpoint_HttpResponse_Handler")]
		protected abstract global::Java.Lang.Object GenerateResponse (global::Com.Amazon.Identity.Auth.Device.Endpoint.HttpResponse p0);

		/// <summary>
		/// Takes no arguments and returns nothing, per the ()V signature.
		/// </summary>
		[Register ("logRequest", "()V", "GetLogRequestHandler")]
		protected abstract void LogRequest ();
	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.amazon.identity.auth.device.endpoint']/class[@name='AbstractJsonPandaRequest']"
	[global::Android.Runtime.Register ("com/amazon/identity/auth/device/endpoint/AbstractJsonPandaRequest", DoNotGenerateAcw=true)]
	public abstract partial class AbstractJsonPandaRequest : global::Com.Amazon.Identity.Auth.Device.Endpoint.AbstractPandaRequest {
		/// <summary>
		/// Declares its own table instead of using the base's, so getExtraHeaders is resolved
		/// against this subclass's Java class.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/endpoint/AbstractJsonPandaRequest", typeof (AbstractJsonPandaRequest));

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		protected AbstractJsonPandaRequest (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Overrides the abstract base property with a concrete Java call, so JSON request
		/// subclasses need not supply headers themselves.
		/// </summary>
		protected override unsafe global::System.Collections.Generic.IList<global::Android.Util.Pair> ExtraHeaders {
			[Register ("getExtraHeaders", "()Ljava/util/List;", "GetGetExtraHeadersHandler")]
			get {
				const string __id = "getExtraHeaders.()Ljava/util/List;";
				// InvokeVirtualObjectMethod compares the instance's type with this table's managed
				// type. When they match it makes a plain virtual call; otherwise it calls this
				// class's Java getExtraHeaders non-virtually, so a managed override that calls
				// base does not loop back into itself.
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// Takes ownership of the local reference returned by the call and wraps it as a
				// JavaList of Pair.
				return global::Android.Runtime.JavaList<global::Android.Util.Pair>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}
	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.amazon.identity.auth.device.endpoint']/class[@name='AbstractJSONTokenResponse']"
	[global::Android.Runtime.Register ("com/amazon/identity/auth/device/endpoint/AbstractJSONTokenResponse", DoNotGenerateAcw=true)]
	public abstract partial class AbstractJSONTokenResponse : global::Java.Lang.Object {
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/endpoint/AbstractJSONTokenResponse", typeof (AbstractJSONTokenResponse));

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		protected AbstractJSONTokenResponse (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Receives the JSON body as an org.json object. The void signature means an override can
		/// keep what it parses only by storing it on the instance.
		/// </summary>
		[Register ("doParse", "(Lorg/json/JSONObject;)V", "GetDoParse_Lorg_json_JSONObject_Handler")]
		protected abstract void DoParse (global::Org.Json.JSONObject p0);
	}
}
