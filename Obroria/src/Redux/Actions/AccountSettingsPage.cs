/*
 * Actions with no data that the account settings page raises for each of its entries.
 */
namespace Obroria.Redux.Actions.AccountSettingsPage
{
    public class AccountInformationSelected : ReduxAction
    {
    }

    public class AccountPreferencesSelected : ReduxAction
    {
    }

    public class DeleteAccountSelected : ReduxAction
    {
    }

    public class OpenAlexaTeaserPage : ReduxAction
    {
    }

    public class OpenNotificationPreferencesPage : ReduxAction
    {
    }
}
