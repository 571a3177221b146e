/*
 * Login entry points; ProcessLogin takes an Option, so callers may pass absent AuthInfo.
 */
using Obroria.Redux;
using System.Threading.Tasks;

namespace Obroria.RobotCore.Auth
{
    public interface ILoginService
    {
        Task ObroriaLogin(string email, string password);
        Task ProcessLogin(Option<AuthInfo> authInfo);
    }
}
