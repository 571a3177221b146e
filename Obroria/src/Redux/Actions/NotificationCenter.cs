/*
 * Notification center actions with no payload: opening the center, closing its error popup and
 * reporting a failed update.
 */
namespace Obroria.Redux.Actions.NotificationCenter
{
    public class CloseErrorPopup : ReduxAction
    {
    }

    public class OpenNotificationCenter : ReduxAction
    {
    }

    public class UpdateNotificationFailed : ReduxAction
    {
    }
}
