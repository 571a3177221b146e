/*
 * Prompts the user to call consumer care at the given phone number.
 */
namespace Obroria.RobotCore
{
    public interface ICallConsumerCareService
    {
        void PromptUserToCallConsumerCare(string phoneNumber);
    }
}
