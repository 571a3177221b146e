/*
 * Log-out result type; it derives from Record and declares no members of its own.
 */
using Obroria.Models;

namespace Obroria.RobotCore.Api.Client.Models
{
    public class LogOutResult : Record
    {
    }
}
