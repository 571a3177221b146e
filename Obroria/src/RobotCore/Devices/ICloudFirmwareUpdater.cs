/*
 * Defines how cloud-driven over-the-air updates are requested for a thing's firmware and language
 * packs, how their progress is read, and how language packs and versions are looked up by SKU and
 * locale.
 */
using System.Threading.Tasks;
using Obroria.RobotCore.Models.Things;

namespace Obroria.RobotCore.Devices
{
    public interface ICloudFirmwareUpdater
    {
        Task<bool> RequestCloudOta(string thingName, string fromVersion, string toVersion, FirmwareType firmwareType, 
            string locale);

        Task<bool> RequestLanguageOta(string thingName, string locale);

        Task<ThingFirmwareOtaStatus> GetCloudOtaProgress(string thingName);

        Task<string[]> GetAvailableLanguagePacks(string sku);

        Task<string> GetLatestLanguageVersion(string sku, string locale);

        string GetTargetLocale();
    }
}
