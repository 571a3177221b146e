using System;
using System.Runtime.CompilerServices;
using Android.Runtime;

namespace Com.Amazon.Identity.Auth.Device.Api
{
	// This symbol has been marked as being deprecated by the application. It will be removed in a future releease. Please see the deprecation message for suggested alternatives.
	[global::Android.Runtime.Register ("com/amazon/identity/auth/device/api/SDKInfo", DoNotGenerateAcw=true)][global::System.Obsolete ("Use the 'SDKInfo' type. This type will be removed in a future release.", true)]
	public abstract class SDKInfoConsts : global::Com.Amazon.Identity.Auth.Device.Api.SDKInfo
	{
		/// <summary>
		/// A private constructor, together with the Obsolete error, blocks any use or subclassing
		/// and points callers to SDKInfo.
		/// </summary>
		private SDKInfoConsts () : base ()
		{
		}
	}
}
