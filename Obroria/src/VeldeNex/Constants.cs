/*
 * Shared constant: the access token lifetime of 3600 seconds, which is one hour.
 */
namespace Obroria.VeldeNex
{
    public static class Constants
    {
        public const int ACCESS_TOKEN_EXPIRES_IN_SECONDS = 3600;
    }
}
