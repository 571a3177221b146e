/*
 * Outcome of a debug log upload: success flag plus the storage link.
 */
namespace Obroria.RobotCore.Models
{
    public class DebugLogResult
    {
        public string S3Link { get; set; }
        public bool IsSuccess { get; set; }
    }
}
