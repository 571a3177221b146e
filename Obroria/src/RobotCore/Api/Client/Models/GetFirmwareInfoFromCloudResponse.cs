/*
 * Holds a firmware id, version and binary URL, bound by their lower-case property names.
 */
namespace Obroria.RobotCore.Api.Client.Models
{
    public class GetFirmwareInfoFromCloudResponse
    {
        public string firmwareId { get; set; }
        public string firmwareVersion { get; set; }
        public string firmwareBinaryUrl { get; set; }
    }
}
