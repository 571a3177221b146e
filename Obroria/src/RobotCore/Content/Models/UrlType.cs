/*
 * Names the kinds of URL as plain integers, starting from ShopUrl at 0.
 */
namespace Obroria.RobotCore.Content.Models
{
    public enum UrlType
    {
        ShopUrl,
        ShopConnectedDevicesUrl,
        AutoReplenishmentManagementUrl
    }
}
