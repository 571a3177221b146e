/*
 * Exposes a Java class to .NET through the Android JNI bridge. A shared peer-members table
 * resolves the Java type for every member. The constructor creates a matching Java object only
 * when no handle is bound yet. RegionForString turns a .NET string into a Java string, calls the
 * static Java method and wraps the returned object as a managed Region. The string constants
 * mirror the Java class's region-name fields.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Amazon.Identity.Auth.Device.Authorization
{
    [Register("com/amazon/identity/auth/device/authorization/RegionUtil", DoNotGenerateAcw = true)]
    public sealed class RegionUtil : Java.Lang.Object
    {
        internal static IntPtr class_ref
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

        internal RegionUtil(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        [Register(".ctor", "()V", "")]
        public unsafe RegionUtil() : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // A nonzero handle means a Java object is already bound to this peer, so a second one
            // is not created.
            if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
                return;
            // This peer takes ownership of the new local reference; FinishCreateInstance then runs
            // the Java no-argument constructor on it.
            this.SetHandle(_members.InstanceMethods.StartCreateInstance("()V", ((object) this).GetType(), null).Handle, JniHandleOwnership.TransferLocalRef);
            _members.InstanceMethods.FinishCreateInstance("()V", (IJavaPeerable) this, null);
        }

        [Register("regionForString", "(Ljava/lang/String;)Lcom/amazon/identity/auth/device/api/authorization/Region;", "")]
        public static unsafe global::Com.Amazon.Identity.Auth.Device.Api.Authorization.Region RegionForString(string regionString)
        {
            // The Java string is a local reference owned here; the finally block deletes it even
            // if the call throws.
            IntPtr intPtr_string = JNIEnv.NewString(regionString);
            try
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[1];
                args[0] = new JniArgumentValue(intPtr_string);
                // The lookup key joins the method name and JNI signature, matching the Register
                // attribute above.
                JniObjectReference result = _members.StaticMethods.InvokeObjectMethod("regionForString.(Ljava/lang/String;)Lcom/amazon/identity/auth/device/api/authorization/Region;", args);
                // TransferLocalRef hands the result reference to the wrapper, so it is not deleted
                // here.
                return global::Java.Lang.Object.GetObject<global::Com.Amazon.Identity.Auth.Device.Api.Authorization.Region>(result.Handle, JniHandleOwnership.TransferLocalRef);
            }
            finally
            {
                JNIEnv.DeleteLocalRef(intPtr_string);
            }
        }

        /// <summary>
        /// Every member above uses this table; the path must match the Java class's Register name.
        /// </summary>
        internal static readonly JniPeerMembers _members = new XAPeerMembers("com/amazon/identity/auth/device/authorization/RegionUtil", typeof(RegionUtil));
        [Register("REGION_STRING_AUTO")]
        public const string RegionStringAuto = "AUTO";
        [Register("REGION_STRING_EU")]
        public const string RegionStringEu = "EU";
        [Register("REGION_STRING_FE")]
        public const string RegionStringFe = "FE";
        [Register("REGION_STRING_NA")]
        public const string RegionStringNa = "NA";
    }
}
