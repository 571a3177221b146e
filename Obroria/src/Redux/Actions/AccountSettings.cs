/*
 * Actions from the account settings screens. Only UpdateNotificationPreferences carries data.
 */
using Obroria.RobotCore.Api.Client.Models;

namespace Obroria.Redux.Actions.AccountSettings
{
    public class ContactInfoSaved : ReduxAction
    {
    }

    public class OpenChangePasswordPage : ReduxAction
    {
    }

    public class SaveAccountPreferences : ReduxAction
    {
    }

    /// <summary>
    /// Holds the preferences object passed in, unchanged.
    /// </summary>
    public class UpdateNotificationPreferences : ReduxAction
    {
        public UpdateNotificationPreferences(NotificationPreferences preferences)
        {
            Preferences = preferences;
        }

        public NotificationPreferences Preferences { get; }
    }
}
