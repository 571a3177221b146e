/*
 * Social sign-in providers: Facebook, Google and Apple.
 */
namespace Obroria.VeldeNex
{
    public enum SocialAuthProvider
    {
        Facebook,
        Google,
        Apple
    }
}
