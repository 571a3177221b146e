/*
 * Exposes one fixed tag string, identical to its property name.
 */
namespace Obroria.Utils
{
	public static class ObroriaCMSTag
	{
		public static string CrosswaveCleanCycleVideo => "CrosswaveCleanCycleVideo";
	}
}
