/*
 * Exposes the Java Token class to .NET as an abstract binding type whose only member is the key
 * name under which a token value is stored. DoNotGenerateAcw stops a Java callable wrapper being
 * generated for it.
 */
using System;
using Android.Runtime;

namespace Com.Amazon.Identity.Auth.Map.Device.Token
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.amazon.identity.auth.map.device.token']/class[@name='Token']"
	[global::Android.Runtime.Register ("com/amazon/identity/auth/map/device/token/Token", DoNotGenerateAcw=true)]
	public abstract partial class Token : global::Java.Lang.Object
	{

		// Metadata.xml XPath field reference: path="/api/package[@name='com.amazon.identity.auth.map.device.token']/class[@name='Token']/field[@name='KEY_TOKEN']"
		[Register ("KEY_TOKEN")]
		public const string KeyToken = (string) "token";

		/// <summary>
		/// The internal constructor means only this assembly can derive from the type, and nothing
		/// can create an instance. KeyToken is a const, so it is read without an instance.
		/// </summary>
		internal Token () {}
	}
}
