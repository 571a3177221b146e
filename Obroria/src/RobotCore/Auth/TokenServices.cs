namespace Obroria.VeldeNex
{
    /// <summary>
    /// Refreshes tokens issued by the app's own identity server.
    /// </summary>
    public interface ILegacyTokenService : ITokenService
    {
    }

    /// <summary>
    /// Refreshes tokens issued through Auth0.
    /// </summary>
    public interface IAuth0TokenService : ITokenService
    {
    }
}
