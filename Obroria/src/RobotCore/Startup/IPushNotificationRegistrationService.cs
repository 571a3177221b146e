/*
 * Exposes a single async call that registers for push notifications.
 */
using System.Threading.Tasks;

namespace Obroria.RobotCore.Startup
{
    public interface IPushNotificationRegistrationService
    {
        Task RegisterForPushNotifications();
    }
}
