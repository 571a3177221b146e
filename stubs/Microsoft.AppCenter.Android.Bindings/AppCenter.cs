// Stand-in for App Center's Java bindings: the Java classes themselves are not on this host, so using them fails as
// a missing Java class does (NoClassDefFoundError from the JNI stand-in).
using System;
using Android.Runtime;

namespace Com.Microsoft.Appcenter
{
    [Register("com/microsoft/appcenter/AppCenter", DoNotGenerateAcw = true)]
    public class AppCenter : Java.Lang.Object
    {
        internal static readonly Java.Interop.JniPeerMembers _members = new XAPeerMembers("com/microsoft/appcenter/AppCenter", typeof(AppCenter));
        protected AppCenter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}

namespace Com.Microsoft.Appcenter.Crashes
{
    [Register("com/microsoft/appcenter/crashes/Crashes", DoNotGenerateAcw = true)]
    public class Crashes : Java.Lang.Object
    {
        internal static readonly Java.Interop.JniPeerMembers _members = new XAPeerMembers("com/microsoft/appcenter/crashes/Crashes", typeof(Crashes));
        protected Crashes(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}
