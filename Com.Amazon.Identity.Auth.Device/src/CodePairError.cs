/*
 * Exposes a Java exception class and its two nested Java enums to managed code by forwarding their
 * members to the Java side over JNI. Each type keeps a static _members table tied to its Java
 * class; properties and methods look up Java members in it by name-and-signature strings, invoke
 * them, and wrap the returned references as managed peers that take over the local reference.
 * Constructors first create and bind the Java object, then finish construction. Category, Type and
 * ToString on the outer class also name connector methods, so Java calls to them on a managed
 * subclass are routed back into managed overrides through cached delegates.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Amazon.Identity.Auth.Device
{
	/// <summary>
	/// Binds this type to the Java class named in the attribute; DoNotGenerateAcw means no Java
	/// wrapper class is produced for it, because the Java class already exists and this type only
	/// mirrors it.
	/// </summary>
	[Register ("com/amazon/identity/auth/device/CodePairError", DoNotGenerateAcw=true)]
	public class CodePairError : global::Java.Lang.Exception
	{

		/// <summary>
		/// Mirrors the Java string constant of the same name; being a C# const, its text is copied
		/// into calling assemblies at build time rather than read from Java at run time.
		/// </summary>
		[Register ("CODE_PAIR_ERROR_EXECEPTION")]
		public const string CodePairErrorExeception = "CODE_PAIR_ERROR_EXECEPTION";

		/// <summary>
		/// Mirrors the Java int constant; as a const, the value 1 is fixed when callers are built,
		/// so it never goes through JNI.
		/// </summary>
		[Register ("RESULT_CODE_PAIR_ERROR")]
		public const int ResultCodePairError = 1;

		/// <summary>
		/// Connector delegates, each created on first request by its matching Get…Handler method
		/// and reused afterwards; each stays null until the runtime first asks for it.
		/// </summary>
		static Delegate cb_getCategory;
		static Delegate cb_getType;
		static Delegate cb_toString;

		/// <summary>
		/// Raw JNI class handle held by _members, the table that every instance and static call in
		/// this type goes through.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Returns this type's own table, so base-class machinery resolves members against this
		/// Java class rather than the base exception's class.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Together with ThresholdType, reports this binding level's Java class and managed type to
		/// the runtime base class, which uses them to tell this exact type apart from managed
		/// subclasses.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used by the runtime to wrap a Java object that already exists; transfer says whether
		/// this wrapper takes ownership of the passed reference or only borrows it.
		/// </summary>
		protected CodePairError (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		[Register (".ctor", "(Ljava/lang/String;Lcom/amazon/identity/auth/device/CodePairError$ERROR_TYPE;)V", "")]
		public unsafe CodePairError (string detailMessage, global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_TYPE type)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// JNI signature of the Java constructor: a String, then the ERROR_TYPE enum, returning
			// void; it selects which Java constructor runs.
			const string __id = "(Ljava/lang/String;Lcom/amazon/identity/auth/device/CodePairError$ERROR_TYPE;)V";

			// A handle is already set when the Java side created this object and is activating its
			// managed peer; building a second Java object here would leave the first without a
			// wrapper, so construction stops.
			if (Handle != IntPtr.Zero)
				return;

			// Copies the message into a new Java string held as a local reference, which must be
			// freed after the call.
			IntPtr native_detailMessage = JNIEnv.NewString (detailMessage);
			try {
				// Arguments sit on the stack in signature order; JNI reads them by position, so
				// reordering these slots would hand Java the wrong objects.
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_detailMessage);
				// A null type is sent as a zero handle, which Java receives as null.
				__args [1] = new JniArgumentValue ((type == null) ? IntPtr.Zero : ((global::Java.Lang.Object) type).Handle);
				// Passing the runtime type, not CodePairError itself, lets a managed subclass be
				// created through its own Java class.
				var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), __args);
				// Binds the returned local reference to this wrapper, which takes it over, before
				// construction is finished, so the managed peer is already attached when the Java
				// object is completed.
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				// The message string is freed even when construction throws, so no local reference
				// is left in the current JNI frame.
				JNIEnv.DeleteLocalRef (native_detailMessage);
			}
		}

		/// <summary>
		/// Same flow as the two-argument constructor, with a Java Throwable placed between message
		/// and type; a null throwable is sent as Java null.
		/// </summary>
		[Register (".ctor", "(Ljava/lang/String;Ljava/lang/Throwable;Lcom/amazon/identity/auth/device/CodePairError$ERROR_TYPE;)V", "")]
		public unsafe CodePairError (string detailMessage, global::Java.Lang.Throwable throwable, global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_TYPE type)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			const string __id = "(Ljava/lang/String;Ljava/lang/Throwable;Lcom/amazon/identity/auth/device/CodePairError$ERROR_TYPE;)V";

			if (Handle != IntPtr.Zero)
				return;

			IntPtr native_detailMessage = JNIEnv.NewString (detailMessage);
			try {
				// Three slots matching the three parameters in the signature string above, in the
				// same order.
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue (native_detailMessage);
				__args [1] = new JniArgumentValue ((throwable == null) ? IntPtr.Zero : throwable.Handle);
				__args [2] = new JniArgumentValue ((type == null) ? IntPtr.Zero : ((global::Java.Lang.Object) type).Handle);
				var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_detailMessage);
			}
		}

		/// <summary>
		/// Named in the Register attribute on Category; the runtime asks it for a delegate when
		/// registering Java natives for a managed subclass, and the result is cached in
		/// cb_getCategory.
		/// </summary>
		static Delegate GetGetCategoryHandler ()
		{
			// Wrapping through JNINativeWrapper keeps a managed exception raised by the override
			// from crossing the native boundary unhandled.
			if (cb_getCategory == null)
				cb_getCategory = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetCategory);
			return cb_getCategory;
		}

		/// <summary>
		/// Entry point Java calls for getCategory on a managed subclass: jnienv is the calling
		/// thread's JNI environment and native__this the Java object being asked.
		/// </summary>
		static IntPtr n_GetCategory (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer because native__this is borrowed from the Java caller and must not be
			// released here.
			var __this = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.CodePairError> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Gives Java a new local reference to the managed override's result; Java owns it once
			// the call returns.
			return JNIEnv.ToLocalJniHandle (__this.Category);
		}

		public virtual unsafe global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_CATEGORY Category {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device']/class[@name='CodePairError']/method[@name='getCategory' and count(parameter)=0]"
			[Register ("getCategory", "()Lcom/amazon/identity/auth/device/CodePairError$ERROR_CATEGORY;", "GetGetCategoryHandler")]
			get {
				const string __id = "getCategory.()Lcom/amazon/identity/auth/device/CodePairError$ERROR_CATEGORY;";
				// Virtual invocation, so Java's own implementation or a managed override
				// registered through the connector produces the value; the wrapper then takes over
				// the returned local reference, and a Java null gives null.
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_CATEGORY> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Connector for Type, built and cached the same way as the Category handler.
		/// </summary>
		static Delegate GetGetTypeHandler ()
		{
			if (cb_getType == null)
				cb_getType = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetType);
			return cb_getType;
		}

		static IntPtr n_GetType (IntPtr jnienv, IntPtr native__this)
		{
			// Borrowed reference again: the Java caller keeps ownership of native__this.
			var __this = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.CodePairError> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.Type);
		}

		public virtual unsafe global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_TYPE Type {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device']/class[@name='CodePairError']/method[@name='getType' and count(parameter)=0]"
			[Register ("getType", "()Lcom/amazon/identity/auth/device/CodePairError$ERROR_TYPE;", "GetGetTypeHandler")]
			get {
				const string __id = "getType.()Lcom/amazon/identity/auth/device/CodePairError$ERROR_TYPE;";
				// Calls Java getType on this object and wraps the result; a Java null comes back
				// as null.
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_TYPE> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device']/class[@name='CodePairError']/method[@name='getCodePairError' and count(parameter)=2 and parameter[1][@type='java.lang.Throwable'] and parameter[2][@type='java.lang.Class&lt;T&gt;']]"
		[Register ("getCodePairError", "(Ljava/lang/Throwable;Ljava/lang/Class;)Lcom/amazon/identity/auth/device/CodePairError;", "")]
		[global::Java.Interop.JavaTypeParameters (new string [] {"T"})]
		public static unsafe global::Com.Amazon.Identity.Auth.Device.CodePairError GetCodePairError (global::Java.Lang.Throwable throwable, global::Java.Lang.Class c)
		{
			// Static call into Java getCodePairError with a throwable and a Class; each null
			// argument is passed as Java null, and the returned reference is wrapped as a
			// CodePairError peer, or null when Java returns null.
			const string __id = "getCodePairError.(Ljava/lang/Throwable;Ljava/lang/Class;)Lcom/amazon/identity/auth/device/CodePairError;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue ((throwable == null) ? IntPtr.Zero : throwable.Handle);
			__args [1] = new JniArgumentValue ((c == null) ? IntPtr.Zero : ((global::Java.Lang.Object) c).Handle);
			// Goes through the static-method side of the table; no instance handle is involved.
			var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
			return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.CodePairError> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device']/class[@name='CodePairError']/method[@name='getCodePairError' and count(parameter)=3 and parameter[1][@type='java.lang.Throwable'] and parameter[2][@type='java.lang.Class&lt;T&gt;'] and parameter[3][@type='com.amazon.identity.auth.device.CodePairError.ERROR_TYPE']]"
		[Register ("getCodePairError", "(Ljava/lang/Throwable;Ljava/lang/Class;Lcom/amazon/identity/auth/device/CodePairError$ERROR_TYPE;)Lcom/amazon/identity/auth/device/CodePairError;", "")]
		[global::Java.Interop.JavaTypeParameters (new string [] {"T"})]
		public static unsafe global::Com.Amazon.Identity.Auth.Device.CodePairError GetCodePairError (global::Java.Lang.Throwable throwable, global::Java.Lang.Class c, global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_TYPE type)
		{
			// Variant with a third ERROR_TYPE argument placed after the throwable and Class, in
			// signature order.
			const string __id = "getCodePairError.(Ljava/lang/Throwable;Ljava/lang/Class;Lcom/amazon/identity/auth/device/CodePairError$ERROR_TYPE;)Lcom/amazon/identity/auth/device/CodePairError;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [3];
			__args [0] = new JniArgumentValue ((throwable == null) ? IntPtr.Zero : throwable.Handle);
			__args [1] = new JniArgumentValue ((c == null) ? IntPtr.Zero : ((global::Java.Lang.Object) c).Handle);
			// As elsewhere, a null type reaches Java as null instead of throwing on the managed
			// side.
			__args [2] = new JniArgumentValue ((type == null) ? IntPtr.Zero : ((global::Java.Lang.Object) type).Handle);
			var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
			return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.CodePairError> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Connector for ToString, used when a managed subclass overrides it and Java calls
		/// toString on that object.
		/// </summary>
		static Delegate GetToStringHandler ()
		{
			if (cb_toString == null)
				cb_toString = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_ToString);
			return cb_toString;
		}

		static IntPtr n_ToString (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.CodePairError> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// NewString gives Java a fresh local string reference as the return value of its
			// toString call.
			return JNIEnv.NewString (__this.ToString ());
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device']/class[@name='CodePairError']/method[@name='toString' and count(parameter)=0]"
		[Register ("toString", "()Ljava/lang/String;", "GetToStringHandler")]
		public override unsafe string ToString ()
		{
			const string __id = "toString.()Ljava/lang/String;";
			// Invokes Java toString virtually on this exception object.
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
			// GetString converts the Java string and releases the local reference, so callers
			// receive a plain managed string.
			return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath class reference: path="/api/package[@name='com.amazon.identity.auth.device']/class[@name='CodePairError.ERROR_CATEGORY']"
		[global::Android.Runtime.RegisterAttribute ("com/amazon/identity/auth/device/CodePairError$ERROR_CATEGORY", DoNotGenerateAcw=true)]
		public sealed class ERROR_CATEGORY : global::Java.Lang.Enum
		{
			/// <summary>
			/// Each enum constant re-reads its Java static field on every access and wraps the
			/// reference; this class keeps no managed copy of the constants.
			/// </summary>
			[global::Android.Runtime.Register ("ACTION")]
			public static global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_CATEGORY Action
			{
				// GetObjectValue looks the field up by name and type descriptor, and the wrapper
				// takes over the returned local reference.
				get { return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_CATEGORY> (_members.StaticFields.GetObjectValue ("ACTION.Lcom/amazon/identity/auth/device/CodePairError$ERROR_CATEGORY;").Handle, JniHandleOwnership.TransferLocalRef); }
			}

			[global::Android.Runtime.Register ("BAD_REQUEST")]
			public static global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_CATEGORY BadRequest
			{
				get { return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_CATEGORY> (_members.StaticFields.GetObjectValue ("BAD_REQUEST.Lcom/amazon/identity/auth/device/CodePairError$ERROR_CATEGORY;").Handle, JniHandleOwnership.TransferLocalRef); }
			}

			[global::Android.Runtime.Register ("INTERNAL")]
			public static global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_CATEGORY Internal
			{
				get { return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_CATEGORY> (_members.StaticFields.GetObjectValue ("INTERNAL.Lcom/amazon/identity/auth/device/CodePairError$ERROR_CATEGORY;").Handle, JniHandleOwnership.TransferLocalRef); }
			}

			[global::Android.Runtime.Register ("NETWORK")]
			public static global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_CATEGORY Network
			{
				get { return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_CATEGORY> (_members.StaticFields.GetObjectValue ("NETWORK.Lcom/amazon/identity/auth/device/CodePairError$ERROR_CATEGORY;").Handle, JniHandleOwnership.TransferLocalRef); }
			}

			[global::Android.Runtime.Register ("UNKNOWN")]
			public static global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_CATEGORY Unknown
			{
				get { return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_CATEGORY> (_members.StaticFields.GetObjectValue ("UNKNOWN.Lcom/amazon/identity/auth/device/CodePairError$ERROR_CATEGORY;").Handle, JniHandleOwnership.TransferLocalRef); }
			}

			/// <summary>
			/// Same per-type plumbing as the outer class, but reading the enum's own _members, so
			/// lookups resolve against the nested enum's Java class.
			/// </summary>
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
			/// Internal, so only the runtime wraps existing Java enum constants; managed code
			/// cannot create new ones.
			/// </summary>
			internal ERROR_CATEGORY (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device']/class[@name='CodePairError.ERROR_CATEGORY']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[Register("valueOf", "(Ljava/lang/String;)Lcom/amazon/identity/auth/device/CodePairError$ERROR_CATEGORY;", "")]
			public static unsafe global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_CATEGORY ValueOf (string name)
			{
				// Converts the name to a Java string for the enum's static valueOf; a name that
				// matches no constant makes the Java call throw, and that error reaches the
				// caller.
				IntPtr native_name = global::Android.Runtime.JNIEnv.NewString (name);
				try {
					const string __id = "valueOf.(Ljava/lang/String;)Lcom/amazon/identity/auth/device/CodePairError$ERROR_CATEGORY;";
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_name);
					var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
					return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_CATEGORY> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					// Runs on both success and failure, so the name string's local reference is
					// always freed.
					JNIEnv.DeleteLocalRef (native_name);
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device']/class[@name='CodePairError.ERROR_CATEGORY']/method[@name='values' and count(parameter)=0]"
			[Register("values", "()[Lcom/amazon/identity/auth/device/CodePairError$ERROR_CATEGORY;", "")]
			public static unsafe global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_CATEGORY[] Values ()
			{
				// Java values() returns every constant in declaration order as a new array.
				const string __id = "values.()[Lcom/amazon/identity/auth/device/CodePairError$ERROR_CATEGORY;";
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
				// GetArray builds a managed array of wrappers from the Java array and takes over
				// its local reference.
				return (global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_CATEGORY[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_CATEGORY));
			}

			/// <summary>
			/// Created once when the enum type is first used; every member of ERROR_CATEGORY
			/// resolves its Java fields and methods through it.
			/// </summary>
			internal static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/amazon/identity/auth/device/CodePairError$ERROR_CATEGORY", typeof (ERROR_CATEGORY));
		}

		// Metadata.xml XPath class reference: path="/api/package[@name='com.amazon.identity.auth.device']/class[@name='CodePairError.ERROR_TYPE']"
		[global::Android.Runtime.RegisterAttribute ("com/amazon/identity/auth/device/CodePairError$ERROR_TYPE", DoNotGenerateAcw=true)]
		public sealed class ERROR_TYPE : global::Java.Lang.Enum
		{
			/// <summary>
			/// Each ERROR_TYPE constant is fetched from its Java static field on every access, in
			/// the same way as the category constants.
			/// </summary>
			[global::Android.Runtime.Register ("ERROR_ACCESS_DENIED")]
			public static global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_TYPE ErrorAccessDenied
			{
				get { return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_TYPE> (_members.StaticFields.GetObjectValue ("ERROR_ACCESS_DENIED.Lcom/amazon/identity/auth/device/CodePairError$ERROR_TYPE;").Handle, JniHandleOwnership.TransferLocalRef); }
			}

			[global::Android.Runtime.Register ("ERROR_BAD_API_PARAM")]
			public static global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_TYPE ErrorBadApiParam
			{
				get { return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_TYPE> (_members.StaticFields.GetObjectValue ("ERROR_BAD_API_PARAM.Lcom/amazon/identity/auth/device/CodePairError$ERROR_TYPE;").Handle, JniHandleOwnership.TransferLocalRef); }
			}

			[global::Android.Runtime.Register ("ERROR_BAD_PARAM")]
			public static global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_TYPE ErrorBadParam
			{
				get { return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_TYPE> (_members.StaticFields.GetObjectValue ("ERROR_BAD_PARAM.Lcom/amazon/identity/auth/device/CodePairError$ERROR_TYPE;").Handle, JniHandleOwnership.TransferLocalRef); }
			}

			[global::Android.Runtime.Register ("ERROR_COM")]
			public static global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_TYPE ErrorCom
			{
				get { return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_TYPE> (_members.StaticFields.GetObjectValue ("ERROR_COM.Lcom/amazon/identity/auth/device/CodePairError$ERROR_TYPE;").Handle, JniHandleOwnership.TransferLocalRef); }
			}

			[global::Android.Runtime.Register ("ERROR_DATA_STORAGE")]
			public static global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_TYPE ErrorDataStorage
			{
				get { return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_TYPE> (_members.StaticFields.GetObjectValue ("ERROR_DATA_STORAGE.Lcom/amazon/identity/auth/device/CodePairError$ERROR_TYPE;").Handle, JniHandleOwnership.TransferLocalRef); }
			}

			[global::Android.Runtime.Register ("ERROR_INIT")]
			public static global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_TYPE ErrorInit
			{
				get { return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_TYPE> (_members.StaticFields.GetObjectValue ("ERROR_INIT.Lcom/amazon/identity/auth/device/CodePairError$ERROR_TYPE;").Handle, JniHandleOwnership.TransferLocalRef); }
			}

			[global::Android.Runtime.Register ("ERROR_INVALID_API")]
			public static global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_TYPE ErrorInvalidApi
			{
				get { return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_TYPE> (_members.StaticFields.GetObjectValue ("ERROR_INVALID_API.Lcom/amazon/identity/auth/device/CodePairError$ERROR_TYPE;").Handle, JniHandleOwnership.TransferLocalRef); }
			}

			[global::Android.Runtime.Register ("ERROR_INVALID_CLIENT")]
			public static global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_TYPE ErrorInvalidClient
			{
				get { return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_TYPE> (_members.StaticFields.GetObjectValue ("ERROR_INVALID_CLIENT.Lcom/amazon/identity/auth/device/CodePairError$ERROR_TYPE;").Handle, JniHandleOwnership.TransferLocalRef); }
			}

			[global::Android.Runtime.Register ("ERROR_INVALID_GRANT")]
			public static global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_TYPE ErrorInvalidGrant
			{
				get { return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_TYPE> (_members.StaticFields.GetObjectValue ("ERROR_INVALID_GRANT.Lcom/amazon/identity/auth/device/CodePairError$ERROR_TYPE;").Handle, JniHandleOwnership.TransferLocalRef); }
			}

			[global::Android.Runtime.Register ("ERROR_INVALID_REQUEST")]
			public static global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_TYPE ErrorInvalidRequest
			{
				get { return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_TYPE> (_members.StaticFields.GetObjectValue ("ERROR_INVALID_REQUEST.Lcom/amazon/identity/auth/device/CodePairError$ERROR_TYPE;").Handle, JniHandleOwnership.TransferLocalRef); }
			}

			[global::Android.Runtime.Register ("ERROR_INVALID_SCOPE")]
			public static global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_TYPE ErrorInvalidScope
			{
				get { return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_TYPE> (_members.StaticFields.GetObjectValue ("ERROR_INVALID_SCOPE.Lcom/amazon/identity/auth/device/CodePairError$ERROR_TYPE;").Handle, JniHandleOwnership.TransferLocalRef); }
			}

			[global::Android.Runtime.Register ("ERROR_IO")]
			public static global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_TYPE ErrorIo
			{
				get { return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_TYPE> (_members.StaticFields.GetObjectValue ("ERROR_IO.Lcom/amazon/identity/auth/device/CodePairError$ERROR_TYPE;").Handle, JniHandleOwnership.TransferLocalRef); }
			}

			[global::Android.Runtime.Register ("ERROR_JSON")]
			public static global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_TYPE ErrorJson
			{
				get { return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_TYPE> (_members.StaticFields.GetObjectValue ("ERROR_JSON.Lcom/amazon/identity/auth/device/CodePairError$ERROR_TYPE;").Handle, JniHandleOwnership.TransferLocalRef); }
			}

			[global::Android.Runtime.Register ("ERROR_PARSE")]
			public static global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_TYPE ErrorParse
			{
				get { return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_TYPE> (_members.StaticFields.GetObjectValue ("ERROR_PARSE.Lcom/amazon/identity/auth/device/CodePairError$ERROR_TYPE;").Handle, JniHandleOwnership.TransferLocalRef); }
			}

			[global::Android.Runtime.Register ("ERROR_REGISTRATION")]
			public static global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_TYPE ErrorRegistration
			{
				get { return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_TYPE> (_members.StaticFields.GetObjectValue ("ERROR_REGISTRATION.Lcom/amazon/identity/auth/device/CodePairError$ERROR_TYPE;").Handle, JniHandleOwnership.TransferLocalRef); }
			}

			[global::Android.Runtime.Register ("ERROR_RESOURCES")]
			public static global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_TYPE ErrorResources
			{
				get { return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_TYPE> (_members.StaticFields.GetObjectValue ("ERROR_RESOURCES.Lcom/amazon/identity/auth/device/CodePairError$ERROR_TYPE;").Handle, JniHandleOwnership.TransferLocalRef); }
			}

			[global::Android.Runtime.Register ("ERROR_SECURITY")]
			public static global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_TYPE ErrorSecurity
			{
				get { return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_TYPE> (_members.StaticFields.GetObjectValue ("ERROR_SECURITY.Lcom/amazon/identity/auth/device/CodePairError$ERROR_TYPE;").Handle, JniHandleOwnership.TransferLocalRef); }
			}

			/// <summary>
			/// The property keeps the Java field's spelling, ERROR_SERVER_REPSONSE, in its lookup
			/// string; that string must match the Java field name exactly or the lookup fails.
			/// </summary>
			[global::Android.Runtime.Register ("ERROR_SERVER_REPSONSE")]
			public static global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_TYPE ErrorServerRepsonse
			{
				get { return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_TYPE> (_members.StaticFields.GetObjectValue ("ERROR_SERVER_REPSONSE.Lcom/amazon/identity/auth/device/CodePairError$ERROR_TYPE;").Handle, JniHandleOwnership.TransferLocalRef); }
			}

			[global::Android.Runtime.Register ("ERROR_UNAUTHORIZED_CLIENT")]
			public static global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_TYPE ErrorUnauthorizedClient
			{
				get { return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_TYPE> (_members.StaticFields.GetObjectValue ("ERROR_UNAUTHORIZED_CLIENT.Lcom/amazon/identity/auth/device/CodePairError$ERROR_TYPE;").Handle, JniHandleOwnership.TransferLocalRef); }
			}

			[global::Android.Runtime.Register ("ERROR_UNKNOWN")]
			public static global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_TYPE ErrorUnknown
			{
				get { return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_TYPE> (_members.StaticFields.GetObjectValue ("ERROR_UNKNOWN.Lcom/amazon/identity/auth/device/CodePairError$ERROR_TYPE;").Handle, JniHandleOwnership.TransferLocalRef); }
			}

			[global::Android.Runtime.Register ("ERROR_WEBVIEW_SSL")]
			public static global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_TYPE ErrorWebviewSsl
			{
				get { return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_TYPE> (_members.StaticFields.GetObjectValue ("ERROR_WEBVIEW_SSL.Lcom/amazon/identity/auth/device/CodePairError$ERROR_TYPE;").Handle, JniHandleOwnership.TransferLocalRef); }
			}

			/// <summary>
			/// Class handle for the ERROR_TYPE enum, taken from its own table rather than the outer
			/// class's.
			/// </summary>
			internal static new IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			/// <summary>
			/// Points base-class machinery at the ERROR_TYPE table so members resolve against that
			/// Java enum.
			/// </summary>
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
			/// Internal for the same reason as the category enum: wrappers come only from Java
			/// constants.
			/// </summary>
			internal ERROR_TYPE (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			public unsafe global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_CATEGORY Category
			{
				// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device']/class[@name='CodePairError.ERROR_TYPE']/method[@name='getCategory' and count(parameter)=0]"
				[Register("getCategory", "()Lcom/amazon/identity/auth/device/CodePairError$ERROR_CATEGORY;", "")]
				get {
					const string __id = "getCategory.()Lcom/amazon/identity/auth/device/CodePairError$ERROR_CATEGORY;";
					// Calls Java getCategory on this constant with plain virtual dispatch; the
					// sealed wrapper has no managed subclasses that could override it. The wrapper
					// takes over the returned reference.
					var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
					return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_CATEGORY> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			public unsafe int Value
			{
				// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device']/class[@name='CodePairError.ERROR_TYPE']/method[@name='getValue' and count(parameter)=0]"
				[Register("getValue", "()I", "")]
				get {
					const string __id = "getValue.()I";
					// Calls Java getValue and returns the int as is; primitive results leave no
					// reference to release.
					var __rm = _members.InstanceMethods.InvokeAbstractInt32Method (__id, this, null);
					return __rm;
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device']/class[@name='CodePairError.ERROR_TYPE']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[Register("valueOf", "(Ljava/lang/String;)Lcom/amazon/identity/auth/device/CodePairError$ERROR_TYPE;", "")]
			public static unsafe global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_TYPE ValueOf (string name)
			{
				// Same valueOf flow as the category enum, looking up ERROR_TYPE constants instead.
				IntPtr native_name = global::Android.Runtime.JNIEnv.NewString (name);
				try {
					const string __id = "valueOf.(Ljava/lang/String;)Lcom/amazon/identity/auth/device/CodePairError$ERROR_TYPE;";
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_name);
					var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
					return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_TYPE> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					JNIEnv.DeleteLocalRef (native_name);
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device']/class[@name='CodePairError.ERROR_TYPE']/method[@name='values' and count(parameter)=0]"
			[Register("values", "()[Lcom/amazon/identity/auth/device/CodePairError$ERROR_TYPE;", "")]
			public static unsafe global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_TYPE[] Values ()
			{
				const string __id = "values.()[Lcom/amazon/identity/auth/device/CodePairError$ERROR_TYPE;";
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
				// Returns a fresh managed array on each call, so changing it does not affect later
				// calls.
				return (global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_TYPE[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (global::Com.Amazon.Identity.Auth.Device.CodePairError.ERROR_TYPE));
			}

			/// <summary>
			/// Created once on first use of ERROR_TYPE; all constants, Category, Value, ValueOf and
			/// Values go through it.
			/// </summary>
			internal static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/amazon/identity/auth/device/CodePairError$ERROR_TYPE", typeof (ERROR_TYPE));
		}

		/// <summary>
		/// Initialized when the type is first used, before any member reads it; the new modifier
		/// hides the base exception's table so this class's calls resolve against its own Java
		/// class.
		/// </summary>
		internal static new readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/amazon/identity/auth/device/CodePairError", typeof (CodePairError));
	}
}
