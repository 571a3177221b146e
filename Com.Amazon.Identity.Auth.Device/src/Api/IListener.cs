/*
 * Binds the Java listener callbacks that report results: IListener carries success and error
 * callbacks, and ICancellableListener adds a cancel callback. SDKInfo wraps a Java class. The Java
 * type parameters recorded by JavaTypeParameters are erased, so every callback takes a raw
 * Java.Lang.Object and implementations must cast the argument themselves.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Amazon.Identity.Auth.Device.Api {

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.amazon.identity.auth.device.api']/interface[@name='Listener']"
	[Register ("com/amazon/identity/auth/device/api/Listener", "", "Com.Amazon.Identity.Auth.Device.Api.IListenerInvoker")]
	[global::Java.Interop.JavaTypeParameters (new string [] {"S", "F"})]
	public partial interface IListener : IJavaObject, IJavaPeerable {
		// The third Register string names the connector method and the invoker type that the
		// runtime uses to route a Java onError call into a managed implementation.
		[Register ("onError", "(Ljava/lang/Object;)V", "GetOnError_Ljava_lang_Object_Handler:Com.Amazon.Identity.Auth.Device.Api.IListenerInvoker, Com.Amazon.Identity.Auth.Device")]
		void OnError (global::Java.Lang.Object p0);

		[Register ("onSuccess", "(Ljava/lang/Object;)V", "GetOnSuccess_Ljava_lang_Object_Handler:Com.Amazon.Identity.Auth.Device.Api.IListenerInvoker, Com.Amazon.Identity.Auth.Device")]
		void OnSuccess (global::Java.Lang.Object p0);
	}

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.amazon.identity.auth.device.api']/interface[@name='CancellableListener']"
	[Register ("com/amazon/identity/auth/device/api/CancellableListener", "", "Com.Amazon.Identity.Auth.Device.Api.ICancellableListenerInvoker")]
	[global::Java.Interop.JavaTypeParameters (new string [] {"S", "F", "C"})]
	public partial interface ICancellableListener : global::Com.Amazon.Identity.Auth.Device.Api.IListener {
		[Register ("onCancel", "(Ljava/lang/Object;)V", "GetOnCancel_Ljava_lang_Object_Handler:Com.Amazon.Identity.Auth.Device.Api.ICancellableListenerInvoker, Com.Amazon.Identity.Auth.Device")]
		void OnCancel (global::Java.Lang.Object p0);

		// Redeclared with new so that it registers against this interface's own invoker. In C#,
		// one public OnError method on an implementing class satisfies both this declaration and
		// the one in IListener.
		[Register ("onError", "(Ljava/lang/Object;)V", "GetOnError_Ljava_lang_Object_Handler:Com.Amazon.Identity.Auth.Device.Api.ICancellableListenerInvoker, Com.Amazon.Identity.Auth.Device")]
		new void OnError (global::Java.Lang.Object p0);

		[Register ("onSuccess", "(Ljava/lang/Object;)V", "GetOnSuccess_Ljava_lang_Object_Handler:Com.Amazon.Identity.Auth.Device.Api.ICancellableListenerInvoker, Com.Amazon.Identity.Auth.Device")]
		new void OnSuccess (global::Java.Lang.Object p0);
	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.amazon.identity.auth.device.api']/class[@name='SDKInfo']"
	[global::Android.Runtime.Register ("com/amazon/identity/auth/device/api/SDKInfo", DoNotGenerateAcw=true)]
	public abstract partial class SDKInfo : global::Java.Lang.Object {
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/api/SDKInfo", typeof (SDKInfo));

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Passes a zero handle with DoNotTransfer, so constructing this wrapper attaches no Java
		/// instance and takes ownership of nothing.
		/// </summary>
		internal SDKInfo () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer) {}
	}
}
