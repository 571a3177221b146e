/*
 * Keeps an older name for the Token binding. It registers the same Java class and inherits
 * KeyToken, and because Obsolete is set to true, any use of it fails to compile.
 */
using System;
using Android.Runtime;

namespace Com.Amazon.Identity.Auth.Map.Device.Token
{
	/// <java-name>
	/// com/amazon/identity/auth/map/device/token/TokenConsts
	/// </java-name>
	[Obsolete ("Use the 'Token' type. This type will be removed in a future release.", true)]
	[global::Android.Runtime.Register ("com/amazon/identity/auth/map/device/token/Token", DoNotGenerateAcw=true)]
	public abstract partial class TokenConsts : global::Com.Amazon.Identity.Auth.Map.Device.Token.Token
	{

		/// <summary>
		/// The private constructor means nothing can create or subclass this type.
		/// </summary>
		private TokenConsts () {}
	}
}
