/*
 * Describes a job on a device by id and thing name, with its latest status and a numeric
 * timestamp.
 */
namespace Obroria.RobotCore.Models
{
    public class Job
    {
        public JobStatus CurrentStatus { get; set; }
        public bool IsFinished { get; set; }
        public bool IsInProgress { get; set; }
        public string JobId { get; set; }
        public string ThingName { get; set; }
    }

    public class JobStatus
    {
        public JobStatusType Status { get; set; }
        public long TimeStamp { get; set; }
    }
}
