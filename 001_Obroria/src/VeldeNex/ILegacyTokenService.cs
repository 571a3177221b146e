namespace Obroria.VeldeNex
{
    /// <summary>
    /// Refreshes tokens through the Obroria API's own refresh endpoint.
    /// </summary>
    public interface ILegacyTokenService : ITokenService
    {
    }
}
