/*
 * Lets the Java interop type manager turn Java class names from three packages into managed types.
 * RegisterPackages hands the type manager the package names together with one lookup delegate per
 * package. When a delegate is called with a class name, it builds its package's mapping table on
 * first use and keeps it in a static field. It then resolves the name through the shared Lookup
 * helper.
 */
using System;

namespace Java.Interop {
	internal class __TypeRegistrations {
		public static void RegisterPackages()
		{
			// The package names and converters pair up by index, so reordering one array without
			// the other would bind a package to the wrong lookup.
			TypeManager.RegisterPackages (
				new string[]{"com/amazon/identity/auth/device/authorization","com/amazon/identity/auth/device","com/amazon/identity/auth/device/utils"},
				new Converter<string, System.Type>[]{new Converter<string, System.Type>(lookup_com_amazon_identity_auth_device_authorization_package),new Converter<string, System.Type>(lookup_com_amazon_identity_auth_device_package),new Converter<string, System.Type>(lookup_com_amazon_identity_auth_device_utils_package)});
		}

		/// <summary>
		/// Each field stays null until its package's lookup first runs, and from then on holds that
		/// package's entries.
		/// </summary>
		static string[] package_com_amazon_identity_auth_device_authorization_mappings;
		static string[] package_com_amazon_identity_auth_device_mappings;
		static string[] package_com_amazon_identity_auth_device_utils_mappings;

		/// <summary>
		/// Returns null when no entry matches; otherwise passes the mapped managed type name to
		/// Type.GetType.
		/// </summary>
		static System.Type Lookup (string[] mappings, string javaType)
		{
			string t   = TypeManager.LookupTypeMapping (mappings, javaType);
			if (t == null)
				return null;
			return System.Type.GetType (t);
		}

		static System.Type lookup_com_amazon_identity_auth_device_authorization_package (string klass)
		{
			if (package_com_amazon_identity_auth_device_authorization_mappings == null) {
				// Each entry joins a slash-separated Java class name, with $ before a nested
				// class, to a managed type name using a colon.
				package_com_amazon_identity_auth_device_authorization_mappings = new string[]{
					"com/amazon/identity/auth/device/authorization/AmazonAuthorizationServiceInterface$Stub:Com.Amazon.Identity.Auth.Device.Authorization.AmazonAuthorizationServiceInterfaceStub","com/amazon/identity/auth/device/authorization/IAuthorizationListener$Stub:Com.Amazon.Identity.Auth.Device.Authorization.AuthorizationListenerStub",
				};
			}
			return Lookup (package_com_amazon_identity_auth_device_authorization_mappings, klass);
		}

		static System.Type lookup_com_amazon_identity_auth_device_package (string klass)
		{
			if (package_com_amazon_identity_auth_device_mappings == null) {
				package_com_amazon_identity_auth_device_mappings = new string[]{
					"com/amazon/identity/auth/device/IAuthError$Stub:Com.Amazon.Identity.Auth.Device.AuthErrorStub",
				};
			}
			return Lookup (package_com_amazon_identity_auth_device_mappings, klass);
		}

		static System.Type lookup_com_amazon_identity_auth_device_utils_package (string klass)
		{
			if (package_com_amazon_identity_auth_device_utils_mappings == null) {
				package_com_amazon_identity_auth_device_utils_mappings = new string[]{
					"com/amazon/identity/auth/device/utils/MAPConstants$CREDENTIAL_MANAGER_BUNDLE_KEY:Com.Amazon.Identity.Auth.Device.Utils.MAPConstantsCREDENTIAL_MANAGER_BUNDLE_KEY","com/amazon/identity/auth/device/utils/MAPConstants$SERVICE_BUNDLE_KEY:Com.Amazon.Identity.Auth.Device.Utils.MAPConstantsSERVICE_BUNDLE_KEY",
				};
			}
			return Lookup (package_com_amazon_identity_auth_device_utils_mappings, klass);
		}
	}
}
