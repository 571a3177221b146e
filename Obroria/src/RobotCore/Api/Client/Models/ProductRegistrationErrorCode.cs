/*
 * Registration error codes with explicit values; General, at 0, is also the default.
 */
namespace Obroria.RobotCore.Api.Client.Models
{
    public enum ProductRegistrationErrorCode
    {
        General = 0,
        AlreadyRegistered = 422
    }
}
