/*
 * Wraps four Java classes and one Java interface from the authorization API so managed code can
 * hold them and pass them around. Each class keeps a static JniPeerMembers table that ties the
 * managed type to its Java class, and returns that table from JniPeerMembers. Each class reports
 * its managed type as ThresholdType. Each class's only constructor adopts an existing Java
 * reference, so instances appear only when the runtime wraps objects returned from Java. IScope
 * instead maps two Java getters to managed properties.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace Com.Amazon.Identity.Auth.Device.Api.Authorization {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.amazon.identity.auth.device.api.authorization']/class[@name='AuthCancellation']"
	[global::Android.Runtime.Register ("com/amazon/identity/auth/device/api/authorization/AuthCancellation", DoNotGenerateAcw=true)]
	public sealed partial class AuthCancellation : global::Java.Lang.Object {
		/// <summary>
		/// Static and readonly, so it is built once, when the type is first used, from the JNI
		/// class name and the managed type. Every JNI lookup for this wrapper goes through it, and
		/// each class here keeps its own table.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/api/authorization/AuthCancellation", typeof (AuthCancellation));

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Reports the managed type bound to the Java class, which the runtime compares with an
		/// instance's type to choose between virtual and non-virtual Java calls. The class is
		/// sealed, so an instance's type always equals it.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java reference, and transfer says whether the wrapper takes over and
		/// later releases that reference. Because it is internal on a sealed class, managed code
		/// outside the assembly can neither create nor subclass one.
		/// </summary>
		internal AuthCancellation (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.amazon.identity.auth.device.api.authorization']/class[@name='GetTokenResult']"
	[global::Android.Runtime.Register ("com/amazon/identity/auth/device/api/authorization/GetTokenResult", DoNotGenerateAcw=true)]
	public sealed partial class GetTokenResult : global::Java.Lang.Object {
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/api/authorization/GetTokenResult", typeof (GetTokenResult));

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		internal GetTokenResult (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.amazon.identity.auth.device.api.authorization']/class[@name='User']"
	[global::Android.Runtime.Register ("com/amazon/identity/auth/device/api/authorization/User", DoNotGenerateAcw=true)]
	public sealed partial class User : global::Java.Lang.Object {
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/api/authorization/User", typeof (User));

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		internal User (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}

	// Metadata.xml XPath class reference: path="/api/package[@name='com.amazon.identity.auth.device.api.authorization']/class[@name='Region']"
	[global::Android.Runtime.Register ("com/amazon/identity/auth/device/api/authorization/Region", DoNotGenerateAcw=true)]
	public sealed partial class Region : global::Java.Lang.Enum {
		/// <summary>
		/// Derives from Java.Lang.Enum because it wraps a Java enum constant. Its values reach
		/// managed code only as references returned from Java.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/amazon/identity/auth/device/api/authorization/Region", typeof (Region));

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		internal Region (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.amazon.identity.auth.device.api.authorization']/interface[@name='Scope']"
	[Register ("com/amazon/identity/auth/device/api/authorization/Scope", "", "Com.Amazon.Identity.Auth.Device.Api.Authorization.IScopeInvoker")]
	public partial interface IScope : IJavaObject, IJavaPeerable {
		/// <summary>
		/// Maps to Java's getName(), which takes no arguments and returns a String.
		/// </summary>
		string Name {
			[Register ("getName", "()Ljava/lang/String;", "GetGetNameHandler:Com.Amazon.Identity.Auth.Device.Api.Authorization.IScopeInvoker, Com.Amazon.Identity.Auth.Device")] get;
		}

		/// <summary>
		/// getScopeData returns an org.json object, surfaced as the bound Org.Json.JSONObject
		/// wrapper.
		/// </summary>
		global::Org.Json.JSONObject ScopeData {
			[Register ("getScopeData", "()Lorg/json/JSONObject;", "GetGetScopeDataHandler:Com.Amazon.Identity.Auth.Device.Api.Authorization.IScopeInvoker, Com.Amazon.Identity.Auth.Device")] get;
		}
	}
}
