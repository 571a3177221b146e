/*
 * Internal contract exposing a single async Initialize call for app startup.
 */
using System.Threading.Tasks;

namespace Obroria.RobotCore.Startup
{
    internal interface IAppInitializationService
    {
        Task Initialize();
    }
}
