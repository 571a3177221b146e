/*
 * Registration takes the repository as an argument, while deregistration needs only a
 * ReplenishableThing.
 */
using System.Threading.Tasks;

namespace Obroria.RobotCore.DashReplenishment
{
    public interface IDashReplenishmentRegistrar
    {
        Task RegisterDashReplenishment(string thingId, string modelNumber, IReplenishableThingRepository replenishableRepository);
        Task DeregisterDashReplenishment(ReplenishableThing replenishableThing);
    }
}
