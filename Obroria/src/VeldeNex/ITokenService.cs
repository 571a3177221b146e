/*
 * Exchanges a refresh token for a new login result wrapped in an ApiClientResult, and can be
 * cancelled.
 */
using System.Threading;
using System.Threading.Tasks;
using Obroria.RobotCore.Api.Client.Models;

namespace Obroria.VeldeNex
{
    public interface ITokenService
    {
        Task<ApiClientResult<LogInResult>> RefreshTokenAsync(string refreshToken, CancellationToken cancellationToken);
    }
}
