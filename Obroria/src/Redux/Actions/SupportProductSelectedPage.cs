/*
 * Support actions for a selected product: contact us, or open the user guide at the URL string
 * given.
 */
namespace Obroria.Redux.Actions.SupportProductSelectedPage
{
    public class ContactUsSelected : ReduxAction
    {
    }

    public class UserGuideSelected : ReduxAction
    {
        public UserGuideSelected(string userGuideUrl)
        {
            UserGuideUrl = userGuideUrl;
        }

        public string UserGuideUrl { get; }
    }
}
