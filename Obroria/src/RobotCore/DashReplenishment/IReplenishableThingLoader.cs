/*
 * Loads replenishable things into the repository passed to it.
 */
using System.Threading.Tasks;

namespace Obroria.RobotCore.DashReplenishment
{
    public interface IReplenishableThingLoader
    {
        Task LoadReplenishableThings(IReplenishableThingRepository replenishableThingRepository);
    }
}
