/*
 * Obsolete alias of MAPConstants on the same Java class; error=true stops any use from compiling,
 * and the private constructor blocks instances.
 */
using System;
using Android.Runtime;

namespace Com.Amazon.Identity.Auth.Device.Utils {
	[Obsolete ("Use the 'MAPConstants' type. This type will be removed in a future release.", true)]
	[Register ("com/amazon/identity/auth/device/utils/MAPConstants", DoNotGenerateAcw=true)]
	public abstract class MAPConstantsConsts : global::Com.Amazon.Identity.Auth.Device.Utils.MAPConstants {

		MAPConstantsConsts () {}
	}
}
