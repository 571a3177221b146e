/*
 * Exposes the Java MAPVersionInfo class as string constants that name the SDK and give its
 * version. Each constant is tied by Register to the Java field with the matching upper-case name.
 * Because they are const, the C# compiler copies the values into any assembly that uses them, so
 * that assembly sees a changed value only after it is rebuilt.
 */
using System;
using Android.Runtime;

namespace Com.Amazon.Identity.Auth.Map.Device.Utils
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.amazon.identity.auth.map.device.utils']/class[@name='MAPVersionInfo']"
	[global::Android.Runtime.Register ("com/amazon/identity/auth/map/device/utils/MAPVersionInfo", DoNotGenerateAcw=true)]
	public abstract partial class MAPVersionInfo : global::Java.Lang.Object
	{
		
		// Metadata.xml XPath field reference: path="/api/package[@name='com.amazon.identity.auth.map.device.utils']/class[@name='MAPVersionInfo']/field[@name='LWA_VERSION']"
		[Register ("LWA_VERSION")]
		public const string LwaVersion = (string) "3.0.4";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.amazon.identity.auth.map.device.utils']/class[@name='MAPVersionInfo']/field[@name='LWA_VERSION_NAME']"
		[Register ("LWA_VERSION_NAME")]
		public const string LwaVersionName = (string) "LWAAndroidSDK";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.amazon.identity.auth.map.device.utils']/class[@name='MAPVersionInfo']/field[@name='VERSION']"
		[Register ("VERSION")]
		public const string Version = (string) "3.5.6";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.amazon.identity.auth.map.device.utils']/class[@name='MAPVersionInfo']/field[@name='VERSION_NAME']"
		[Register ("VERSION_NAME")]
		public const string VersionName = (string) "LWAAndroidSSO";
			
		/// <summary>
		/// The internal constructor limits subclassing to this assembly, and nothing can create an
		/// instance. The type only holds its constants.
		/// </summary>
		internal MAPVersionInfo () {}
	}
}
