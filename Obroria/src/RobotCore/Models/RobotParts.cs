using Obroria.Models;

namespace Obroria.RobotCore.Models
{
    // The parts of the robot's JSON document (Robot) that nothing reads yet.

    public class Status : Record
    {
    }

    public class Command : Record
    {
    }

    public class RawUserConfig : Record
    {
    }

    public class RawJob : Record
    {
    }
}
