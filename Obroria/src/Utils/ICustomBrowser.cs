using IdentityModel.OidcClient.Browser;

namespace Obroria.Utils
{
    /// <summary>
    /// The in-app browser that runs the sign-in pages.
    /// </summary>
    public interface ICustomBrowser : IBrowser
    {
        void HandleBackButton();
        void Unsubscribe();
    }
}
