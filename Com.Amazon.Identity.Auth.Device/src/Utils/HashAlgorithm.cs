/*
 * Wraps a Java enum so managed code can read its two constants, look one up by name, list all of
 * them and ask an instance for its algorithm name. Every member goes through the shared _members
 * table, which finds the Java class, fields and methods by JNI name and signature strings. Each
 * Java reference that comes back is a local reference, passed with TransferLocalRef so the
 * conversion helper takes it over and releases it.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Amazon.Identity.Auth.Device.Utils
{
    // Metadata.xml XPath class reference: path="/api/package[@name='com.amazon.identity.auth.device.utils']/class[@name='HashAlgorithm']"
    [global::Android.Runtime.Register("com/amazon/identity/auth/device/utils/HashAlgorithm", DoNotGenerateAcw = true)]
    public sealed class HashAlgorithm : global::Java.Lang.Enum
    {

        // Metadata.xml XPath field reference: path="/api/package[@name='com.amazon.identity.auth.device.utils']/class[@name='HashAlgorithm']/field[@name='MD5']"
        [Register("MD5")]
        public static global::Com.Amazon.Identity.Auth.Device.Utils.HashAlgorithm Md5
        {
            get
            {
                // Reads the static field MD5, typed by the enum's own JNI signature, and turns the
                // returned local reference into a managed peer.
                return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Utils.HashAlgorithm>(_members.StaticFields.GetObjectValue("MD5.Lcom/amazon/identity/auth/device/utils/HashAlgorithm;").Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        // Metadata.xml XPath field reference: path="/api/package[@name='com.amazon.identity.auth.device.utils']/class[@name='HashAlgorithm']/field[@name='SHA_256']"
        [Register("SHA_256")]
        public static global::Com.Amazon.Identity.Auth.Device.Utils.HashAlgorithm Sha256
        {
            get
            {
                // Works like Md5 but reads SHA_256; the field name and signature must match the
                // Java class exactly or the lookup fails at runtime.
                return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Utils.HashAlgorithm>(_members.StaticFields.GetObjectValue("SHA_256.Lcom/amazon/identity/auth/device/utils/HashAlgorithm;").Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// Hides the base member of the same name so code using this type gets the JNI class handle
        /// of this enum.
        /// </summary>
        internal static new IntPtr class_ref
        {
            get
            {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        public override global::Java.Interop.JniPeerMembers JniPeerMembers
        {
            get
            {
                return _members;
            }
        }

        /// <summary>
        /// Both threshold members come from _members, so the base class sees the same Java class
        /// and managed type that every call here uses.
        /// </summary>
        protected override IntPtr ThresholdClass
        {
            get
            {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        protected override global::System.Type ThresholdType
        {
            get
            {
                return _members.ManagedPeerType;
            }
        }

        /// <summary>
        /// Wraps an existing Java reference; transfer tells the base class whether to take
        /// ownership of that handle.
        /// </summary>
        internal HashAlgorithm(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Built once per type; its class path must match the Register attribute, because all field
        /// and method lookups above resolve against it.
        /// </summary>
        internal static readonly JniPeerMembers _members = new XAPeerMembers("com/amazon/identity/auth/device/utils/HashAlgorithm", typeof(HashAlgorithm));

        // Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.utils']/class[@name='HashAlgorithm']/method[@name='getAlgorithmName' and count(parameter)=0]"
        public unsafe string AlgorithmName
        {
            [Register("getAlgorithmName", "()Ljava/lang/String;", "")]
            get
            {
                const string __id = "getAlgorithmName.()Ljava/lang/String;";
                // No arguments are passed, so the argument pointer is null; the call runs on this
                // instance's Java object.
                var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
                return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.utils']/class[@name='HashAlgorithm']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
        [Register("valueOf", "(Ljava/lang/String;)Lcom/amazon/identity/auth/device/utils/HashAlgorithm;", "")]
        public static unsafe global::Com.Amazon.Identity.Auth.Device.Utils.HashAlgorithm ValueOf(string name)
        {
            const string __id = "valueOf.(Ljava/lang/String;)Lcom/amazon/identity/auth/device/utils/HashAlgorithm;";
            // NewString creates a local reference that nothing else frees, so the finally block
            // deletes it even when the call throws, as Java's valueOf does for a name with no
            // matching constant.
            IntPtr native_name = JNIEnv.NewString (name);
            try
            {
                // A one-slot stack buffer matches the single String parameter in the method
                // signature.
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (native_name);
                var __rm = _members.StaticMethods.InvokeObjectMethod(__id, __args);
                return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Utils.HashAlgorithm> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
            finally
            {
                JNIEnv.DeleteLocalRef (native_name);
            }
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.amazon.identity.auth.device.utils']/class[@name='HashAlgorithm']/method[@name='values' and count(parameter)=0]"
        [Register("values", "()[Lcom/amazon/identity/auth/device/utils/HashAlgorithm;", "")]
        public static unsafe global::Com.Amazon.Identity.Auth.Device.Utils.HashAlgorithm[] Values()
        {
            const string __id = "values.()[Lcom/amazon/identity/auth/device/utils/HashAlgorithm;";
            // Java's values returns a new array on each call; GetArray builds a managed array of
            // wrappers from it and releases the local reference.
            var __rm = _members.StaticMethods.InvokeObjectMethod(__id, null);
            return (global::Com.Amazon.Identity.Auth.Device.Utils.HashAlgorithm[]) JNIEnv.GetArray(__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (global::Com.Amazon.Identity.Auth.Device.Utils.HashAlgorithm));
        }
    }
}
