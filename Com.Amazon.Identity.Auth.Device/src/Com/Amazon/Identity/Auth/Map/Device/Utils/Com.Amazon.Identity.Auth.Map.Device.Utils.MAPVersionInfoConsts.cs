/*
 * Keeps an older name for MAPVersionInfo. It registers the same Java class and inherits all four
 * constants, and because Obsolete is set to true, any reference to it fails to compile.
 */
using System;
using Android.Runtime;

namespace Com.Amazon.Identity.Auth.Map.Device.Utils
{
	/// <java-name>
	/// com/amazon/identity/auth/map/device/utils/MAPVersionInfoConsts
	/// </java-name>
	[Obsolete ("Use the 'MAPVersionInfo' type. This type will be removed in a future release.", true)]
	[global::Android.Runtime.Register ("com/amazon/identity/auth/map/device/utils/MAPVersionInfo", DoNotGenerateAcw=true)]
	public abstract partial class MAPVersionInfoConsts : global::Com.Amazon.Identity.Auth.Map.Device.Utils.MAPVersionInfo
	{

		/// <summary>
		/// The private constructor means the type can be neither created nor derived from.
		/// </summary>
		private MAPVersionInfoConsts () {}
	}
}
