/*
 * Maps the same Java class as InteractiveState under an old name; the error-level Obsolete
 * attribute rejects any use, and the private constructor blocks subclassing.
 */
using Android.Runtime;

namespace Com.Amazon.Identity.Auth.Device.Interactive
{
    [Register("com/amazon/identity/auth/device/interactive/InteractiveState", DoNotGenerateAcw = true)]
    [global::System.ObsoleteAttribute(@"Use the 'InteractiveState' type. This type will be removed in a future release.", true)]
    public abstract class InteractiveStateConsts : InteractiveState
    {
        private InteractiveStateConsts() : base()
        {
        }
    }
}
