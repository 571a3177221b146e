/*
 * Defines UserId, a Record carrying one get-only Id string.
 */
using Obroria.Models;

namespace Obroria.RobotCore.Auth
{
    public class UserId : Record
    {
        public string Id { get; }
    }
}
