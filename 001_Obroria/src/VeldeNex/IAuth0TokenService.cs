namespace Obroria.VeldeNex
{
    /// <summary>
    /// Refreshes tokens through Auth0.
    /// </summary>
    public interface IAuth0TokenService : ITokenService
    {
    }
}
