/*
 * One action with no payload, for closing the user experience request modal.
 */
namespace Obroria.Redux.Actions.UserExperienceRequest
{
    public class CloseModalSelected : ReduxAction
    {
    }
}
