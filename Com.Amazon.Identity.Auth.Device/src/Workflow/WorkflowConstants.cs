/*
 * Binds a Java constants class and its two nested Java enums, API and OPTION, for managed code.
 * The integer CancellationCodeUserTerminated is a C# const, so its value 0 is compiled into
 * callers and never read from Java. The enum constants, by contrast, are fetched from Java static
 * fields on each access. Each enum wraps its Java string field val with a getter and setter, and
 * exposes Java's valueOf and values. Each of the three classes keeps its own _members table,
 * because members are resolved per Java class. That table must be initialised before any property
 * or method runs.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Amazon.Identity.Auth.Device.Workflow {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.amazon.identity.auth.device.workflow']/class[@name='WorkflowConstants']"
	[global::Android.Runtime.Register ("com/amazon/identity/auth/device/workflow/WorkflowConstants", DoNotGenerateAcw=true)]
	public sealed class WorkflowConstants : global::Java.Lang.Object {
		// Metadata.xml XPath field reference: path="/api/package[@name='com.amazon.identity.auth.device.workflow']/class[@name='WorkflowConstants']/field[@name='CANCELLATION_CODE_USER_TERMINATED']"
		[Register ("CANCELLATION_CODE_USER_TERMINATED")]
		public const int CancellationCodeUserTerminated = (int) 0;
		// Metadata.xml XPath class reference: path="/api/package[@name='com.amazon.identity.auth.device.workflow']/class[@name='WorkflowConstants.API']"
		[global::Android.Runtime.Register ("com/amazon/identity/auth/device/workflow/WorkflowConstants$API", DoNotGenerateAcw=true)]
		public sealed class API : global::Java.Lang.Enum {
			// Metadata.xml XPath field reference: path="/api/package[@name='com.amazon.identity.auth.device.workflow']/class[@name='WorkflowConstants.API']/field[@name='CANCELLATION_CODE']"
			[Register ("CANCELLATION_CODE")]
			public static global::Com.Amazon.Identity.Auth.Device.Workflow.WorkflowConstants.API CancellationCode {
				get {
					// Reads the enum constant from the Java static field and wraps the returned
					// local reference, which the wrapper then owns. The property itself stores
					// nothing between calls.
					return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Workflow.WorkflowConstants.API> (_members.StaticFields.GetObjectValue ("CANCELLATION_CODE.Lcom/amazon/identity/auth/device/workflow/WorkflowConstants$API;").Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
				}
			}
			// Metadata.xml XPath field reference: path="/api/package[@name='com.amazon.identity.auth.device.workflow']/class[@name='WorkflowConstants.API']/field[@name='CANCELLATION_DESCRIPTION']"
			[Register ("CANCELLATION_DESCRIPTION")]
			public static global::Com.Amazon.Identity.Auth.Device.Workflow.WorkflowConstants.API CancellationDescription {
				get {
					// Follows the same read-and-wrap pattern as CancellationCode, for the
					// CANCELLATION_DESCRIPTION constant.
					return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Workflow.WorkflowConstants.API> (_members.StaticFields.GetObjectValue ("CANCELLATION_DESCRIPTION.Lcom/amazon/identity/auth/device/workflow/WorkflowConstants$API;").Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
				}
			}
			// Metadata.xml XPath field reference: path="/api/package[@name='com.amazon.identity.auth.device.workflow']/class[@name='WorkflowConstants.API']/field[@name='RESPONSE_URL']"
			[Register ("RESPONSE_URL")]
			public static global::Com.Amazon.Identity.Auth.Device.Workflow.WorkflowConstants.API ResponseUrl {
				get {
					// Follows the same pattern again, for the RESPONSE_URL constant.
					return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Workflow.WorkflowConstants.API> (_members.StaticFields.GetObjectValue ("RESPONSE_URL.Lcom/amazon/identity/auth/device/workflow/WorkflowConstants$API;").Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
				}
			}
			// Metadata.xml XPath field reference: path="/api/package[@name='com.amazon.identity.auth.device.workflow']/class[@name='WorkflowConstants.API']/field[@name='val']"
			[Register ("val")]
			public string Val {
				get {
					// Reads the Java instance field val of this constant. GetString copies it into
					// a managed string and frees the transferred local reference.
					return global::Android.Runtime.JNIEnv.GetString (_members.InstanceFields.GetObjectValue ("val.Ljava/lang/String;", this).Handle, JniHandleOwnership.TransferLocalRef);
				}
				set {
					// The setter writes the Java field itself, so the new value is seen by Java
					// code that uses the same constant object.
					IntPtr native_value = JNIEnv.NewString (value);
					try {
						_members.InstanceFields.SetValue ("val.Ljava/lang/String;", this, new JniObjectReference (native_value));
					} finally {
						// Only the local reference is deleted here; the field keeps its own
						// reference to the string, so the stored value stays valid.
						JNIEnv.DeleteLocalRef (native_value);
					}
				}
			}

			internal static new IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			/// <summary>
			/// ThresholdClass and ThresholdType name the bound Java class and managed type. The
			/// runtime uses them to tell whether an instance is exactly this type or a managed
			/// subclass.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// The runtime uses this constructor to wrap an existing Java enum constant; it never
			/// creates a new one.
			/// </summary>
			internal API (IntPtr javaReference, JniHandleOwnership transfer)
					: base (javaReference, transfer)
			{}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.workflow']/class[@name='WorkflowConstants.API']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[Register ("valueOf", "(Ljava/lang/String;)Lcom/amazon/identity/auth/device/workflow/WorkflowConstants$API;", "")]
			public static unsafe global::Com.Amazon.Identity.Auth.Device.Workflow.WorkflowConstants.API ValueOf (string name)
			{
				// Forwards to Java's valueOf, which matches the constant's declared name (for
				// example "RESPONSE_URL"), not its val string. An unknown or null name makes Java
				// throw, and that exception surfaces in managed code.
				IntPtr native_name = JNIEnv.NewString (name);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_name);
					var __rm = _members.StaticMethods.InvokeObjectMethod ("valueOf.(Ljava/lang/String;)Lcom/amazon/identity/auth/device/workflow/WorkflowConstants$API;", __args);
					return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Workflow.WorkflowConstants.API> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					// Runs in finally so that the Java string is released whether or not valueOf
					// throws.
					JNIEnv.DeleteLocalRef (native_name);
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.workflow']/class[@name='WorkflowConstants.API']/method[@name='values' and count(parameter)=0]"
			[Register ("values", "()[Lcom/amazon/identity/auth/device/workflow/WorkflowConstants$API;", "")]
			public static unsafe global::Com.Amazon.Identity.Auth.Device.Workflow.WorkflowConstants.API[] Values ()
			{
				const string __id = "values.()[Lcom/amazon/identity/auth/device/workflow/WorkflowConstants$API;";
				// values takes no arguments, so null is passed for the argument pointer.
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
				// GetArray copies the Java array into a new managed array of API wrappers and
				// takes ownership of the local array reference.
				return (global::Com.Amazon.Identity.Auth.Device.Workflow.WorkflowConstants.API[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (global::Com.Amazon.Identity.Auth.Device.Workflow.WorkflowConstants.API));
			}

			/// <summary>
			/// The $ in the JNI name is Java's naming for a nested class; without it the class
			/// lookup would not find the enum.
			/// </summary>
			internal static readonly JniPeerMembers _members =  new XAPeerMembers ("com/amazon/identity/auth/device/workflow/WorkflowConstants$API", typeof (API));
		}

		// Metadata.xml XPath class reference: path="/api/package[@name='com.amazon.identity.auth.device.workflow']/class[@name='WorkflowConstants.OPTION']"
		[global::Android.Runtime.Register ("com/amazon/identity/auth/device/workflow/WorkflowConstants$OPTION", DoNotGenerateAcw=true)]
		public sealed class OPTION : global::Java.Lang.Enum {
			// Metadata.xml XPath field reference: path="/api/package[@name='com.amazon.identity.auth.device.workflow']/class[@name='WorkflowConstants.OPTION']/field[@name='MINIMUM_TOKEN_LIFETIME']"
			[Register ("MINIMUM_TOKEN_LIFETIME")]
			public static global::Com.Amazon.Identity.Auth.Device.Workflow.WorkflowConstants.OPTION MinimumTokenLifetime {
				get {
					// MINIMUM_TOKEN_LIFETIME is fetched from its Java static field on every
					// access, in the same way as the API constants.
					return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Workflow.WorkflowConstants.OPTION> (_members.StaticFields.GetObjectValue ("MINIMUM_TOKEN_LIFETIME.Lcom/amazon/identity/auth/device/workflow/WorkflowConstants$OPTION;").Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
				}
			}
			// Metadata.xml XPath field reference: path="/api/package[@name='com.amazon.identity.auth.device.workflow']/class[@name='WorkflowConstants.OPTION']/field[@name='val']"
			[Register ("val")]
			public string Val {
				get {
					// Works like API.Val, but reads the field through OPTION's own member table.
					return global::Android.Runtime.JNIEnv.GetString (_members.InstanceFields.GetObjectValue ("val.Ljava/lang/String;", this).Handle, JniHandleOwnership.TransferLocalRef);
				}
				set {
					IntPtr native_value = JNIEnv.NewString (value);
					try {
						// The field keeps its own reference to the string, so the local reference
						// can be deleted in finally.
						_members.InstanceFields.SetValue ("val.Ljava/lang/String;", this, new JniObjectReference (native_value));
					} finally {
						JNIEnv.DeleteLocalRef (native_value);
					}
				}
			}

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

			internal OPTION (IntPtr javaReference, JniHandleOwnership transfer)
					: base (javaReference, transfer)
			{}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.workflow']/class[@name='WorkflowConstants.OPTION']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[Register ("valueOf", "(Ljava/lang/String;)Lcom/amazon/identity/auth/device/workflow/WorkflowConstants$OPTION;", "")]
			public static unsafe global::Com.Amazon.Identity.Auth.Device.Workflow.WorkflowConstants.OPTION ValueOf (string name)
			{
				// Works like API.ValueOf, but resolves the name against the OPTION enum.
				IntPtr native_name = JNIEnv.NewString (name);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_name);
					var __rm = _members.StaticMethods.InvokeObjectMethod ("valueOf.(Ljava/lang/String;)Lcom/amazon/identity/auth/device/workflow/WorkflowConstants$OPTION;", __args);
					return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Workflow.WorkflowConstants.OPTION> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					JNIEnv.DeleteLocalRef (native_name);
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.workflow']/class[@name='WorkflowConstants.OPTION']/method[@name='values' and count(parameter)=0]"
			[Register ("values", "()[Lcom/amazon/identity/auth/device/workflow/WorkflowConstants$OPTION;", "")]
			public static unsafe global::Com.Amazon.Identity.Auth.Device.Workflow.WorkflowConstants.OPTION[] Values ()
			{
				const string __id = "values.()[Lcom/amazon/identity/auth/device/workflow/WorkflowConstants$OPTION;";
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
				// Copies the Java array of OPTION constants into a new managed array.
				return (global::Com.Amazon.Identity.Auth.Device.Workflow.WorkflowConstants.OPTION[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (global::Com.Amazon.Identity.Auth.Device.Workflow.WorkflowConstants.OPTION));
			}

			/// <summary>
			/// Member table for WorkflowConstants$OPTION; it is separate from API's because the two
			/// are distinct Java classes.
			/// </summary>
			internal static readonly JniPeerMembers _members =  new XAPeerMembers ("com/amazon/identity/auth/device/workflow/WorkflowConstants$OPTION", typeof (OPTION));
		}

		/// <summary>
		/// Member table for the outer class, used by its constructors and the threshold properties
		/// below.
		/// </summary>
		internal static readonly JniPeerMembers _members =  new XAPeerMembers ("com/amazon/identity/auth/device/workflow/WorkflowConstants", typeof (WorkflowConstants));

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
		/// Wraps an existing Java object without creating one.
		/// </summary>
		internal WorkflowConstants (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.amazon.identity.auth.device.workflow']/class[@name='WorkflowConstants']/constructor[@name='WorkflowConstants' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe WorkflowConstants () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Skips creation when the Java object already exists, for example when the runtime is
			// wrapping an instance made on the Java side.
			if (Handle != IntPtr.Zero)
				return;

			var __r = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			// Registers this object as the peer before FinishCreateInstance runs the Java
			// constructor.
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}
	}
}
