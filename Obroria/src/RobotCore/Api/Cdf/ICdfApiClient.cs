/*
 * Client contract that fetches the environments response from the Cdf API.
 */
using System.Threading.Tasks;

namespace Obroria.RobotCore.Api.Cdf
{
    public interface ICdfApiClient
    {
        Task<EnvironmentsResponse> GetEnvironments();
    }
}
