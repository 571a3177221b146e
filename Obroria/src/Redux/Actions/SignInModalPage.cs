/*
 * One action with no payload, choosing the Obroria login in the sign-in modal.
 */
namespace Obroria.Redux.Actions.SignInModalPage
{
    public class ObroriaLoginSelected : ReduxAction
    {
    }
}
