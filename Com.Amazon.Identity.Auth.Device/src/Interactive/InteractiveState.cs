/*
 * Holds the bundle key for a wrapped fragment on an abstract Java-backed base class that only this
 * assembly can subclass.
 */
using Android.Runtime;

namespace Com.Amazon.Identity.Auth.Device.Interactive
{
    [Register("com/amazon/identity/auth/device/interactive/InteractiveState", DoNotGenerateAcw = true)]
    public abstract class InteractiveState : Java.Lang.Object
    {
        [Register("FRAGMENT_WRAPPER_KEY")]
        public const string FragmentWrapperKey = "wrappedFragment";

        internal InteractiveState()
        {
        }
    }
}
